/*
 * Drives one club patron. CrowdMember builds a CrowdMemberStateMachine from the states below,
 * which all share one MemberAttributes instance, the member's NavMeshAgent and its animation
 * controller. From Unity's Update it ticks whichever current state implements IUpadateableState.
 * Initialize must run first, because it creates the attributes, registers the states and starts in
 * GoToDanaceFloor. Movement states walk to a random point inside a scene collider and then hand
 * over to a fixed follow-up state, while activity states change attributes on timers and some
 * switch on elapsed time or DrinkQueue events; Grab suspends this by entering BeingPushed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.AI;
using Utils;


[RequireComponent(typeof(NavMeshAgent))]

public class CrowdMember : MonoBehaviour
{
    CrowdMemberStateMachine crowdStateMachine = new CrowdMemberStateMachine();
    [SerializeField]
    ParticleSystem puking;
    [SerializeField]
    CrowdAnimationController animationController;
    [SerializeField]
    GameObject vomitPrefab;
    SceneReferences sceneReferences;
    private NavMeshAgent m_navMeshAgent = null;
    /// <summary>
    /// Fetched lazily and cached, so GetComponent runs only on first access; RequireComponent
    /// guarantees the agent is present on the same GameObject.
    /// </summary>
    NavMeshAgent navMeshAgent
    {
        get
        {
            if(m_navMeshAgent == null)
            {
                m_navMeshAgent = GetComponent<NavMeshAgent>();
            }
            return m_navMeshAgent;
        }
    }
    MemberAttributes memberAttributes;
    public MemberAttributes Attributes => memberAttributes;
    CrowdAttributesMonitor crowdAttributesMonitor;
    DrinkQueue drinkQueue;

    /// <summary>
    /// The current state cast to IUpadateableState, refreshed on every state change; it is null
    /// when the current state has no per-frame work, such as IdleState.
    /// </summary>
    IUpadateableState updateableState = null;
    

    public void Initialize(SceneReferences sceneReferences, DrinkQueue drinkQueue)
    {
        this.sceneReferences = sceneReferences;
        this.drinkQueue = drinkQueue;
        memberAttributes = new MemberAttributes();
        // Subscribing before the machine is initialized lets a change notification for the
        // starting state also fill updateableState.
        crowdStateMachine.OnStateChanged += OnStateChanged;
        // Each GoToPointInCollider entry pairs a collider with the state entered on arrival: dance
        // floor leads to Danace, bar leads straight to Drink, chill area leads to Chill, and Leave
        // walks to outOfClub and then returns to GoToDanaceFloor.
        crowdStateMachine.Initialize
        (
            new State<CrowdState>[] 
            {
                new GoToPointInCollider(crowdStateMachine,CrowdState.GoToDanaceFloor, sceneReferences.danceFloorCollider,navMeshAgent,CrowdState.Danace,animationController, GoToPointInCollider.WalkingAnimation.Regular),
                new GoToPointInCollider(crowdStateMachine,CrowdState.GoForADrink, sceneReferences.bar,navMeshAgent,CrowdState.Drink,animationController,GoToPointInCollider.WalkingAnimation.Regular),
                new GoToPointInCollider(crowdStateMachine,CrowdState.GoToChillArea, sceneReferences.chill,navMeshAgent,CrowdState.Chill,animationController, GoToPointInCollider.WalkingAnimation.Regular),
                new GoToPointInCollider(crowdStateMachine,CrowdState.Leave, sceneReferences.outOfClub,navMeshAgent,CrowdState.GoToDanaceFloor,animationController, GoToPointInCollider.WalkingAnimation.Mad),
                new DanceState(crowdStateMachine, CrowdState.Danace, memberAttributes, animationController),
                new DrinkQueueState(crowdStateMachine, CrowdState.DrinkQueue, memberAttributes, drinkQueue, this, navMeshAgent, animationController),
                new DrinkState(crowdStateMachine, CrowdState.Drink, memberAttributes, drinkQueue,animationController),
                new ChillState(crowdStateMachine, CrowdState.Chill, memberAttributes, animationController),
                new PukingState(crowdStateMachine, CrowdState.Puke, memberAttributes, puking, animationController,vomitPrefab),
                new BeingPushed(crowdStateMachine, CrowdState.BeingPushed, animationController),
            }, 
            CrowdState.GoToDanaceFloor
        );

        // Built last, once the machine has its states, and given the same attributes instance that
        // the states modify.
        crowdAttributesMonitor = new CrowdAttributesMonitor(memberAttributes, crowdStateMachine);

    }

    void OnStateChanged(CrowdState state)
    {
        // The cast yields null for states that do not implement IUpadateableState, which turns
        // Update into a no-op until the next change.
        updateableState = crowdStateMachine.CurrentState as IUpadateableState;
    }

    private void Update()
    {
        // Null both before Initialize and while the current state has no update hook.
        if(updateableState != null)
        {
            updateableState.OnUpdate();
        }
    }

    /// <summary>
    /// true holds the member in place with navigation off; false sends it back toward the dance
    /// floor with navigation on.
    /// </summary>
    public void Grab(bool value)
    {
        if(value)
        {
            // Switching before disabling lets the outgoing state's OnExit run while the agent is
            // still enabled, since calls such as SetDestination there are guarded by
            // navMeshAgent.enabled.
            crowdStateMachine.SwitchState(CrowdState.BeingPushed);
            navMeshAgent.enabled = false;
        }
        else
        {
            // Entering GoToDanaceFloor already enables the agent in GoToPointInCollider.OnEnter,
            // so the destination is set before the next line runs.
            crowdStateMachine.SwitchState(CrowdState.GoToDanaceFloor);
            navMeshAgent.enabled = true;
        }
    }

}


/// <summary>
/// Does nothing on enter, exit or update. While it is current, no other state's OnUpdate runs, so
/// attributes stay frozen and no switch happens until Grab(false).
/// </summary>
public class BeingPushed : State<CrowdState>, IUpadateableState
{
    private CrowdAnimationController animationController;
    public BeingPushed(IStateManager<CrowdState> stateManager, CrowdState stateType, CrowdAnimationController animationController) : base(stateManager, stateType)
    {
        this.animationController = animationController;
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }

    public void OnUpdate()
    {
    }
}

/// <summary>
/// While chilling, the member loses 6 Tiredness each time a random 1 to 3 second interval passes.
/// </summary>
public class ChillState : State<CrowdState>, IUpadateableState
{
    private MemberAttributes memberAttributes;
    private CrowdAnimationController animationController;
    private float timeToBumpAttribute = 1;
    private float currentTime = 1;

    public ChillState(IStateManager<CrowdState> stateManager, CrowdState stateType, MemberAttributes memberAttributes, CrowdAnimationController animationController) : base(stateManager, stateType)
    {
        this.memberAttributes = memberAttributes;
        this.animationController = animationController;
    }

    public override void OnEnter()
    {
        // The int overload excludes the upper bound, so the interval is 1, 2 or 3 seconds, drawn
        // again on each entry.
        timeToBumpAttribute = UnityEngine.Random.Range(1, 4);
        currentTime = Time.time;
    }

    public override void OnExit()
    {
    }

    public void OnUpdate()
    {
        // The check is strictly greater, and the timer restarts from the current time rather than
        // adding the interval, so a 2-second interval that is checked at 2.02 s starts the next
        // wait from 2.02 s.
        if (Time.time - currentTime > timeToBumpAttribute)
        {
            currentTime = Time.time;
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Tiredness, -6);
        }
    }
}

/// <summary>
/// Lets callers pass the state list and the starting state in one call; the starting state is set
/// before the list is handed to the base Initialize.
/// </summary>
public class CrowdMemberStateMachine : StateManager<State<CrowdState>, CrowdState>
{
    public void Initialize(State<CrowdState>[] appStates, CrowdState initialState)
    {
        SetInitialState(initialState);
        Initialize(appStates);
    }
}

/// <summary>
/// Plays the dance animation. Every random 1 to 3 seconds it adds +2 Happiness, -1 Drunkenness, +3
/// NeedForAlcohol and +3 Tiredness, each clamped by MemberAttributes.
/// </summary>
public class DanceState : State<CrowdState>, IUpadateableState
{
    private MemberAttributes memberAttributes;
    private CrowdAnimationController animationController;
    /// <summary>
    /// This starting value is always replaced in OnEnter before OnUpdate reads it.
    /// </summary>
    private float timeToBumpAttribute = 5;
    private float currentTime = 1;

    public DanceState(IStateManager<CrowdState> stateManager, CrowdState stateType, MemberAttributes memberAttributes, CrowdAnimationController animationController) : base(stateManager,stateType)
    {
        this.memberAttributes = memberAttributes;
        this.animationController = animationController;
    }
    public override void OnEnter()
    {
        timeToBumpAttribute = UnityEngine.Random.Range(1, 4);
        currentTime = Time.time;
        animationController.PlayAnimation(CrowdAnimationController.AnimationType.Dance);
    }

    public override void OnExit()
    {
    }

    public void OnUpdate()
    {
        if (Time.time - currentTime > timeToBumpAttribute)
        {
            currentTime = Time.time;
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Happiness, 2);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Drunkenness, -1);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.NeedForAlcohol, 3);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Tiredness, 3);
        }
    }
}

/// <summary>
/// Keeps the member in the DrinkQueue. It walks to the point for its queue index, re-targets
/// whenever the queue changes, and switches to Drink when DrinkQueue reports a drink delivered to
/// this member. While waiting it gains 1 Aggression and loses 1 Happiness per second.
/// </summary>
public class DrinkQueueState : State<CrowdState>, IUpadateableState
{
    private MemberAttributes memberAttributes;
    private DrinkQueue drinkQueue;
    private CrowdMember crowdMember;
    private NavMeshAgent navMeshAgent;
    private CrowdAnimationController animationController;
    /// <summary>
    /// Position in the queue as returned by AddToQueue or found in OnQueueChanged;
    /// GetPointFromIndex turns it into a world target.
    /// </summary>
    private int indexInQueue;
    /// <summary>
    /// Screen-space x from the previous frame while walking, compared with the current x to pick a
    /// facing.
    /// </summary>
    private float lastDirectionPosition = 0;
    private float timeToBumpAttribute = 1;
    private float currentTime = 1;

    public DrinkQueueState(IStateManager<CrowdState> stateManager, CrowdState stateType, MemberAttributes memberAttributes, DrinkQueue drinkQueue, CrowdMember crowdMember, NavMeshAgent navMeshAgent, CrowdAnimationController animationController) : base(stateManager,stateType)
    {
        this.memberAttributes = memberAttributes;
        this.drinkQueue = drinkQueue;
        this.crowdMember = crowdMember;
        this.navMeshAgent = navMeshAgent;
        this.animationController = animationController;
    }
    public override void OnEnter()
    {
        indexInQueue = drinkQueue.AddToQueue(crowdMember);
        // The agent is off while grabbed, and SetDestination is only issued to an enabled agent.
        if (navMeshAgent.enabled)
        {
            navMeshAgent.SetDestination(drinkQueue.GetPointFromIndex(indexInQueue));
        }
        drinkQueue.OnDrinkDelivered += OnDrinkDelivered;
        drinkQueue.OnQueueChanged += OnQueueChanged;

    }

    /// <summary>
    /// Scans the whole list for this member; if the member is absent, neither the index nor the
    /// destination changes.
    /// </summary>
    private void OnQueueChanged(List<CrowdMember> membersList)
    {
        for (int i = 0; i < membersList.Count; i++)
        {
            if(crowdMember == membersList[i])
            {
                indexInQueue = i;
                if (navMeshAgent.enabled)
                {
                    navMeshAgent.SetDestination(drinkQueue.GetPointFromIndex(indexInQueue));
                }
            }
        }
    }

    /// <summary>
    /// The event is shared by every queued member, so only the member named in it leaves the queue.
    /// </summary>
    private void OnDrinkDelivered(CrowdMember member)
    {
        if (crowdMember == member)
        {
            stateManager.SwitchState(CrowdState.Drink);
        }
    }

    /// <summary>
    /// These effects run on every exit, including when Grab switches to BeingPushed. Unsubscribing
    /// first means queue events raised later, including any raised by Dequeue, no longer reach this
    /// state.
    /// </summary>
    public override void OnExit()
    {
        drinkQueue.OnDrinkDelivered -= OnDrinkDelivered;
        drinkQueue.OnQueueChanged -= OnQueueChanged;
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Happiness, 15);
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.NeedForAlcohol, -40);
        drinkQueue.Dequeue(crowdMember);
    }

    public void OnUpdate()
    {
        // Screen x is used so that facing follows on-screen motion rather than world axes.
        float positionX = Camera.main.WorldToScreenPoint(navMeshAgent.transform.position).x;
        if (navMeshAgent.enabled)
        {
            // More than 0.5 units of path left counts as walking; anything closer plays Idle and
            // keeps the last facing.
            if (navMeshAgent.remainingDistance > 0.5f)
            {
                animationController.PlayAnimation(CrowdAnimationController.AnimationType.Walking);
                // A rising screen x selects Direction.Left and a falling or equal x selects
                // Direction.Right.
                if (lastDirectionPosition < positionX)
                {
                    animationController.SetDirection(CrowdAnimationController.Direction.Left);
                }
                else
                {
                    animationController.SetDirection(CrowdAnimationController.Direction.Right);
                }
                lastDirectionPosition = positionX;
            }
            else
            {
                animationController.PlayAnimation(CrowdAnimationController.AnimationType.Idle);
            }
        }

        // currentTime is not reset in OnEnter, so the first tick can fire on the first update
        // after entering if more than a second has passed since the last tick.
        if (Time.time - currentTime > timeToBumpAttribute)
        {
            currentTime = Time.time;
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Aggression, 1);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Happiness, -1);
        }
    }
}

/// <summary>
/// Drinking takes effect over time and then sends the member back to the dance floor after a little
/// over one second.
/// </summary>
public class DrinkState : State<CrowdState>, IUpadateableState
{
    private MemberAttributes memberAttributes;
    private DrinkQueue drinkQueue;
    private CrowdAnimationController animationController;
    private float currentTime;
    private float timeToChangeState = 1;

    public DrinkState(IStateManager<CrowdState> stateManager, CrowdState stateType, MemberAttributes memberAttributes, DrinkQueue drinkQueue, CrowdAnimationController animationController) : base(stateManager,stateType)
    {
        this.memberAttributes = memberAttributes;
        this.drinkQueue = drinkQueue;
        this.animationController = animationController;
    }
    public override void OnEnter()
    {
        currentTime = Time.time;
        // The timed overload applies +6 Drunkenness seven times, one second apart, for up to +42
        // before clamping. Together with -1 NeedForAlcohol five times, these changes keep running
        // after this state has already exited.
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Drunkenness, 6, 7);
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.NeedForAlcohol, -1, 5);
        animationController.PlayAnimation(CrowdAnimationController.AnimationType.Drink);
    }

    public override void OnExit()
    {
    }

    public void OnUpdate()
    {
        // After the switch, CrowdMember's updateableState points to the new state, so this call is
        // not repeated.
        if (Time.time - currentTime > timeToChangeState)
        {
            stateManager.SwitchState(CrowdState.GoToDanaceFloor);
        }
    }
}


/// <summary>
/// Picks a random point in a collider on each entry, walks there, and switches to the configured
/// follow-up state once within 0.5 units. Mad plays the Pushed animation instead of Walking.
/// </summary>
public class GoToPointInCollider : State<CrowdState>, IUpadateableState
{
    Collider collider;
    NavMeshAgent navMeshAgent;
    CrowdState stateAfterDestinationIsReached;
    CrowdAnimationController animationController;
    private Vector3 randomPointInCollider;
    private float distanceToChangeState = 0.5f;

    float lastDirectionPosition = 0;
    private WalkingAnimation walkingAnimation;

    public GoToPointInCollider(IStateManager<CrowdState> stateManager, CrowdState stateType,Collider collider, NavMeshAgent navMeshAgent,CrowdState stateAfterDestinationIsReached, CrowdAnimationController animationController,WalkingAnimation walkingAnimation ) : base(stateManager, stateType)
    {
        this.collider = collider;
        this.navMeshAgent = navMeshAgent;
        this.stateAfterDestinationIsReached = stateAfterDestinationIsReached;
        this.animationController = animationController;
        this.walkingAnimation = walkingAnimation;
    }

    public override void OnEnter()
    {
        randomPointInCollider = collider.GetRandomPointV3();
        // Re-enabled here because Grab(true) may have left the agent disabled.
        navMeshAgent.enabled = true;
        navMeshAgent.SetDestination(randomPointInCollider);
        if(walkingAnimation == WalkingAnimation.Regular)
        {
            animationController.PlayAnimation(CrowdAnimationController.AnimationType.Walking);
        }
        else
        {
            animationController.PlayAnimation(CrowdAnimationController.AnimationType.Pushed);
        }

    }

    public override void OnExit()
    {
        // Setting the destination to the agent's own position halts it; a disabled agent would not
        // accept the call.
        if (navMeshAgent.enabled)
        {
            navMeshAgent.SetDestination(navMeshAgent.transform.position);
        }
        animationController.PlayAnimation(CrowdAnimationController.AnimationType.Idle);
    }

    public void OnUpdate()
    {
        float positionX = Camera.main.WorldToScreenPoint(navMeshAgent.transform.position).x;
        // A rising screen x selects Direction.Left and a falling or equal x selects
        // Direction.Right.
        if (lastDirectionPosition < positionX)
        {
            animationController.SetDirection(CrowdAnimationController.Direction.Left);
        }
        else
        {
            animationController.SetDirection(CrowdAnimationController.Direction.Right);
        }
        lastDirectionPosition = positionX;

        // Copying the agent's height into the target makes the arrival test horizontal only, so a
        // point picked above or below the walkable surface can still be reached.
        randomPointInCollider.y = navMeshAgent.transform.position.y;
        // Example: the agent at (2,0,3) and the target at (2,0,3.4) are 0.4 apart, which is 0.5 or
        // less, so the state switches.
        if (Vector3.Distance(navMeshAgent.transform.position, randomPointInCollider) <= distanceToChangeState)
        {
            stateManager.SwitchState(stateAfterDestinationIsReached);
        }
    }
    public enum WalkingAnimation
    {
        Regular,
        Mad
    }

}

/// <summary>
/// Only plays the Idle animation. It has no OnUpdate, so while it is current CrowdMember's
/// updateableState is null.
/// </summary>
public class IdleState : State<CrowdState>
{
    private CrowdAnimationController animationController;
    public IdleState(IStateManager<CrowdState> stateManager, CrowdState stateType, CrowdAnimationController animationController) : base(stateManager, stateType)
    {
        this.animationController = animationController;
    }
    public override void OnEnter()
    {
        animationController.PlayAnimation(CrowdAnimationController.AnimationType.Idle);
    }

    public override void OnExit()
    {
    }
}

/// <summary>
/// Plays the particle effect and the vomit animation. On entry it applies -20 Drunkenness and +20
/// Tiredness; after more than two seconds it drops a vomit object, counts it and returns to the
/// dance floor.
/// </summary>
public class PukingState : State<CrowdState>, IUpadateableState
{
    private MemberAttributes memberAttributes;
    ParticleSystem puking;
    CrowdAnimationController animationController;
    private float currentTime;
    private float timeToChangeState = 2;
    private GameObject vomitPrefab;

    public PukingState(IStateManager<CrowdState> stateManager, CrowdState stateType, MemberAttributes memberAttributes, ParticleSystem puking, CrowdAnimationController animationController, GameObject vomitPrefab) : base(stateManager,stateType)
    {
        this.memberAttributes = memberAttributes;
        this.puking = puking;
        this.animationController = animationController;
        this.vomitPrefab = vomitPrefab;
    }
    public override void OnEnter()
    {
        currentTime = Time.time;
        puking.Play();
        animationController.PlayAnimation(CrowdAnimationController.AnimationType.Vomit);
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Drunkenness, -20);
        memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Tiredness, 20);
    }

    public override void OnExit()
    {
        puking.Stop();
    }

    public void OnUpdate()
    {
        // Runs once, because the switch inside this block changes the current state and
        // CrowdMember stops calling this update.
        if (Time.time - currentTime > timeToChangeState)
        {
            GameObject vomit = GameObject.Instantiate(vomitPrefab);
            var pos = animationController.transform.position;
            // The vomit object is placed at the member's position but at height 0.
            pos.y = 0;
            vomit.transform.position = pos;
            // Global tally on AppManager, incremented once per finished puke.
            AppManager.pukes++;
            stateManager.SwitchState(CrowdState.GoToDanaceFloor);
            // These changes are applied after the switch, so they land while the next state is
            // already current.
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Drunkenness, -2);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Happiness, -2);
            memberAttributes.AddValueToAttribute(MemberAttributes.Attribute.Tiredness, 5);
        }
    }
}

/// <summary>
/// Keeps the agent roaming: each time it comes within 3 units of its target, a new random
/// dance-floor point is chosen, with no end state of its own.
/// </summary>
public class WanderAroundDanceFloor : State<CrowdState>, IUpadateableState
{
    private SceneReferences sceneReferences;
    private NavMeshAgent navMeshAgent;
    private Vector3 currentDestinationPoint;
    private float distanceToChangePoint = 3;

    public WanderAroundDanceFloor(IStateManager<CrowdState> stateManager, CrowdState stateType, SceneReferences sceneReferences, NavMeshAgent navMeshAgent) : base(stateManager, stateType)
    {
        this.sceneReferences = sceneReferences;
        this.navMeshAgent = navMeshAgent;
    }

    public override void OnEnter()
    {
        AssingnNewRandomPoint();
    }

    public override void OnExit()
    {
        // isStopped stays true after exit; OnEnter only sets a new destination and does not change
        // it.
        navMeshAgent.isStopped = true;
    }

    public void OnUpdate()
    {
        if (Vector3.Distance(navMeshAgent.transform.position, currentDestinationPoint) <= distanceToChangePoint)
        {
            AssingnNewRandomPoint();
        }
    }

    private void AssingnNewRandomPoint()
    {
        currentDestinationPoint = sceneReferences.danceFloorCollider.GetRandomPointV3();
        navMeshAgent.SetDestination(currentDestinationPoint);
    }
}
