/*
 * Drives a crowd member's Animator. PlayAnimation writes the enum's integer value into the
 * animationIndex parameter and then fires the playAnimation trigger. SetDirection faces the model
 * left or right by setting local z scale to +1 or -1.
 */
using UnityEngine;

public class CrowdAnimationController : MonoBehaviour
{
    /// <summary>
    /// Parameter names are hashed once per instance, so the Animator calls avoid string lookups.
    /// </summary>
    private int playAnimationID = Animator.StringToHash("playAnimation");

    private int indexID = Animator.StringToHash("animationIndex");

    [SerializeField]
    private Animator animator;

    private Direction direction;

    private AnimationType currentAnimation;

    /// <summary>
    /// The order matters because the integer value goes to the Animator: Idle is 0, Dance 1, up to
    /// Pushed at 6.
    /// </summary>
    public enum AnimationType
    {
        Idle,
        Dance,
        Drink,
        Vomit,
        Walking,
        Happy,
        Pushed
    }

    public enum Direction
    {
        Left,
        Right
    }

    public void PlayAnimation(AnimationType animation)
    {
        // A repeated request is ignored, so the trigger is not fired again. currentAnimation
        // starts as Idle, so a first PlayAnimation(Idle) does nothing.
        if (currentAnimation != animation)
        {
            currentAnimation = animation;

            animator.SetInteger(indexID, (int) animation);

            animator.SetTrigger(playAnimationID);
        }
    }

    public void SetDirection(Direction direction)
    {
        this.direction = direction;

        Vector3 scale = transform.localScale;

        switch (direction)
        {
            case Direction.Left:
                scale.z = 1f;
                break;

            case Direction.Right:
                scale.z = -1;
                break;
        }

        transform.localScale = scale;
    }
}
