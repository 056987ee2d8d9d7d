/// <summary>
/// The states a crowd member can be in; CrowdMember registers one state object for each.
/// </summary>
public enum CrowdState
{
    GoToDanaceFloor,
    GoForADrink,
    GoToChillArea,
    Leave,
    Danace,
    DrinkQueue,
    Drink,
    Chill,
    Puke,
    BeingPushed
}
