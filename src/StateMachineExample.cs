/*
 * Builds an ExampleStateManager with a single Idle ExampleState. Each frame it calls OnUpdate on
 * the current state when that state implements IUpadateableState.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMachineExample : MonoBehaviour
{
    [SerializeField]
    private Image image;

    private ExampleStateManager appStateManager = new ExampleStateManager();

    private IUpadateableState updateableState;
    void Start()
    {
        Initialize();
        // Subscribed after Initialize, so updateableState is set only by state changes raised
        // after this line.
        appStateManager.OnStateChanged += OnStateChanged;
    }

    private void Initialize()
    {
        appStateManager.Initialize(new State<StateType>[] { new ExampleState(appStateManager, StateType.Idle, image) }, StateType.Idle);
    }

    void OnStateChanged(StateType state)
    {
        // `as` gives null for a state without the interface, and Update then skips it.
        updateableState = appStateManager.CurrentState as IUpadateableState;
    }

    private void Update()
    {
        if (updateableState != null)
        {
            updateableState.OnUpdate();
        }
    }
}
