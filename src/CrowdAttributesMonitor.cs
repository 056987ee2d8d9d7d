/*
 * Turns a member's attribute threshold events into state requests on its CrowdMemberStateMachine.
 * The constructor subscribes both handlers. High drunkenness leads to Puke, high need for alcohol
 * to DrinkQueue, and high tiredness to GoToChillArea. Low happiness leads to Leave, and low
 * tiredness to GoToDanaceFloor. Every other attribute and direction is ignored.
 */
using UnityEngine;

public class CrowdAttributesMonitor
{
    private CrowdMemberStateMachine crowdStateMachine;

    private MemberAttributes memberAttributes;

    public CrowdAttributesMonitor(MemberAttributes memberAttributes, CrowdMemberStateMachine crowdStateMachine)
    {
        this.memberAttributes = memberAttributes;

        this.crowdStateMachine = crowdStateMachine;

        memberAttributes.OnAttributeExceededHigh += OnAttributeExceededHigh;

        memberAttributes.OnAttributeExceededLow += OnAttributeExceededLow;
    }

    private void OnAttributeExceededHigh(MemberAttributes.Attribute attribute)
    {
        switch(attribute)
        {
            case MemberAttributes.Attribute.Drunkenness:
                SetState(CrowdState.Puke);
                break;

            case MemberAttributes.Attribute.NeedForAlcohol:
                SetState(CrowdState.DrinkQueue);
                break;

            //this should not be exceeded
            //happiness => leave event
            case MemberAttributes.Attribute.Happiness:
                break;

            case MemberAttributes.Attribute.Tiredness:
                SetState(CrowdState.GoToChillArea);
                break;

            // Crossing these thresholds leads to no state change.
            case MemberAttributes.Attribute.NeedForDrugs:
            case MemberAttributes.Attribute.Aggression:
                break;
        }
    }

    private void OnAttributeExceededLow(MemberAttributes.Attribute attribute)
    {
        switch (attribute)
        {
            case MemberAttributes.Attribute.Happiness:
                SetState(CrowdState.Leave);
                break;

            case MemberAttributes.Attribute.Tiredness:
                SetState(CrowdState.GoToDanaceFloor);
                break;

            // Crossing the low threshold of these attributes leads to no state change.
            case MemberAttributes.Attribute.Drunkenness:
            case MemberAttributes.Attribute.NeedForDrugs:
            case MemberAttributes.Attribute.NeedForAlcohol:
            case MemberAttributes.Attribute.Aggression:
                break;
        }
    }

    /// <summary>
    /// Request setting a state
    /// </summary>
    private void SetState(CrowdState state)
    {
        // Only switches when the type differs. Repeated threshold events while the member is
        // already in that state do not restart it or call its enter logic again.
        if (crowdStateMachine.CurrentState.GetStateType() != state)
        {
            crowdStateMachine.SwitchState(state);
        }
    }
}
