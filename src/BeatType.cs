/// <summary>
/// Red beats take B, Blue beats X and Green beats A.
/// </summary>
public enum BeatType
{
    Red,
    Blue,
    Green
}
