/// <summary>
/// A state that wants to be ticked every frame by its owner while it is current.
/// </summary>
public interface IUpadateableState
{
    void OnUpdate();
}
