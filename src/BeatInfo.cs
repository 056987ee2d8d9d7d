using UnityEngine;

/// <summary>
/// Serializable so it can be edited in the Inspector as a field.
/// </summary>
[System.Serializable]
public class BeatInfo
{
    public AudioClip Clip;
    public bool IsActivated;
    public bool ShouldBeCompleted;
}
