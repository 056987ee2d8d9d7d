/*
 * Runs a timed round and, once a second, applies one shared happiness change to every crowd member
 * under crowdHolder. It then shows the summed happiness and the money. Start launches the
 * per-second coroutine and creates and runs the Timer. Update advances the timer each frame and
 * shows the remaining time. On completion the end panel shows the final totals. The static fields
 * pukes, money, happinessToShow and timeToEnd are shared state that any code can read or change.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class AppManager : MonoBehaviour
{
    [SerializeField]
    private Transform crowdHolder;

    [SerializeField]
    private DjBox djBox;

    [SerializeField]
    private TextMeshProUGUI happinessText;

    [SerializeField]
    private TextMeshProUGUI timeText;

    [SerializeField]
    private TextMeshProUGUI moneyText;

    [SerializeField]
    private TextMeshProUGUI happinessText1;

    [SerializeField]
    private TextMeshProUGUI moneyText2;

    [SerializeField]
    private GameObject end;

    public static int pukes = 0;

    public static int happinessToShow = 0;

    public static int money = 100;

    public static float timeToEnd = 240;

    Timer timer;

    private void Start()
    {
        StartCoroutine(AssignHappinessRoutine());

        timer = new Timer(timeToEnd);

        timer.Run();

        timer.OnComplete += Timer_OnComplete;

        happinessText.text = happinessToShow.ToString();
        moneyText.text = money.ToString();
    }

    private void Timer_OnComplete()
    {
        end.SetActive(true);

        happinessText1.text = happinessToShow.ToString();
        moneyText2.text = money.ToString();
    }

    private void Update()
    {
        if(timer != null)
        {
            timer.UpdateTimer();
            DisplayTime(timer.TimeToEnd);
        }
    }

    /// <summary>
    /// Loops for the object's lifetime, so AssignHappiness runs roughly once per second until the
    /// object is disabled or destroyed.
    /// </summary>
    private IEnumerator AssignHappinessRoutine()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            AssignHappiness();
        }
    }

    public void AssignHappiness()
    {
        CrowdMember[] crowdMembers = crowdHolder.GetComponentsInChildren<CrowdMember>();

        // 0.2 per puke, rounded up, is taken off: 3 pukes take ceil(0.6) = 1, and 6 take 2.
        int happinessToAdd = -Mathf.CeilToInt(0.2f * pukes);

        // A working track turns the puke penalty into a net change: with 3 pukes it is -1 + 1 = 0
        // when repaired, and -1 - 1 = -2 when not.
        if(djBox.IsTrackRepaired())
        {
            happinessToAdd += 1;
        }
        else
        {
            happinessToAdd -= 1;
        }

        // Reset because the shown total is the sum over members on this tick; without it the sums
        // of earlier ticks would pile up.
        happinessToShow = 0;

        foreach (var crowdMember in crowdMembers)
        {
            crowdMember.Attributes.AddValueToAttribute(MemberAttributes.Attribute.Happiness, happinessToAdd);
            happinessToShow += crowdMember.Attributes.GetAttriubte(MemberAttributes.Attribute.Happiness);
        }

        happinessText.text = happinessToShow.ToString();
        moneyText.text = money.ToString();
    }

    public void DisplayTime(float seconds)
    {
        // For example, 240 seconds shows as "04:00". "mm" is only the minutes part of the
        // TimeSpan, so 3700 seconds shows as "01:40".
        timeText.text = System.TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
    }
}
