using UnityEngine;

/// <summary>
/// Keeps a screen-space UI element over a world target, offset in world units.
/// </summary>
public class UITargetPosition : MonoBehaviour
{
    private Transform target;

    private Vector3 offset;

    public void SetTarget(Transform target, Vector3 offset)
    {
        this.target = target;
        this.offset = offset;
    }

    private void Update()
    {
        if (target != null)
        {
            transform.position = Camera.main.WorldToScreenPoint(target.position + offset);
        }
    }
}
