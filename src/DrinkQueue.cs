/*
 * Keeps an ordered queue of crowd members, each paired with a random Drink order, and maps queue
 * positions onto a Bézier spline. Members join at the back through AddToQueue. DrinkPassed serves
 * the front, and the D key also calls it. Dequeue removes a member from any position.
 * OnQueueChanged follows Dequeue, and OnDrinkDelivered follows a served member.
 */
using BezierSolution;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrinkQueue : MonoBehaviour
{
    public event Action<List<CrowdMember>> OnQueueChanged;

    public event Action<CrowdMember> OnDrinkDelivered;

    public int maxPeopleInQueue = 40;

    private float m_stepSize;

    [SerializeField]
    private BezierSpline bezierSpline;

    /// <summary>
    /// Computed once and cached. With 40 places the step is 0.025, so index 10 maps to spline
    /// position 0.25. A zero maximum is raised to 1 to avoid dividing by zero. Later changes to
    /// maxPeopleInQueue do not affect the cached value.
    /// </summary>
    private float stepSize
    {
        get
        {
            if (m_stepSize == 0)
            {
                if (maxPeopleInQueue == 0)
                {
                    maxPeopleInQueue = 1;
                }

                m_stepSize = 1f / maxPeopleInQueue;
            }

            return m_stepSize;
        }
    }

    private List<CrowdMember> crowdMembers = new List<CrowdMember>();

    private Dictionary<CrowdMember, Drink> drinksDict = new Dictionary<CrowdMember, Drink>();

    public int AddToQueue(CrowdMember crowdMember)
    {
        crowdMembers.Add(crowdMember);

        // Dictionary.Add throws if this member already has an entry.
        drinksDict.Add(crowdMember, new Drink());

        // The member's zero-based index, as OnQueueChanged uses it.
        return crowdMembers.Count - 1;
    }

    public Vector3 GetPointFromIndex(int index)
    {
        return bezierSpline.GetPoint(index * stepSize);
    }

    public void Dequeue(CrowdMember crowdMember)
    {
        crowdMembers.Remove(crowdMember);

        drinksDict.Remove(crowdMember);

        OnQueueChanged?.Invoke(crowdMembers);
    }

    public void DrinkPassed()
    {
        if (crowdMembers.Count <= 0)
        {
            Debug.Log("NO one in the quque");
            return;
        }
        CrowdMember crowdMember = crowdMembers[0];

        // A null front entry is left in place, so nothing is removed or delivered.
        if (crowdMember == null) return;

        crowdMembers.RemoveAt(0);

        OnDrinkDelivered?.Invoke(crowdMember);
    }

    /// <summary>
    /// Returns null on an empty queue. Otherwise it returns the Drink created for the front member
    /// when it joined.
    /// </summary>
    public Drink GetNextDrink()
    {
        if (crowdMembers.Count == 0) return null;
        return drinksDict[GetNextMember()];
    }

    public CrowdMember GetNextMember()
    {
        if (crowdMembers.Count == 0) return null;
        return crowdMembers[0];
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            DrinkPassed();
        }
    }
}
