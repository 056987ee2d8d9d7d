using UnityEngine;

/// <summary>
/// The scene's areas that the crowd walks to, set in the scene.
/// </summary>
public class SceneReferences : MonoBehaviour
{
    public Collider danceFloorCollider;
    public Collider bar;
    public Collider chill;
    public Collider outOfClub;
}
