/*
 * A sample state that logs on enter, exit and resume. OnEnter also calls DoSomeSh1t, and OnUpdate
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExampleState: State<StateType>, IUpadateableState
{
    private Image image;

    public ExampleState(IStateManager<StateType> stateManager, StateType stateType, Image image): base(stateManager, stateType)
    {
        this.image = image;
    }

    public override void OnEnter()
    {
        Debug.Log("Enter");
        DoSomeSh1t();
    }

    public void DoSomeSh1t()
    {
        Debug.Log("Doing Some shit");
    }

    public override void OnExit()
    {
        Debug.Log("Exit");
    }

    public override void OnResume()
    {
        Debug.Log("Resume");
    }

    public void OnUpdate()
    {
        
    }
}
