/*
 * Drives an Animator through an integer index plus a trigger, and mirrors a set of sprites for
 * facing. Calling PlayAnimation repeatedly with the same type only fires the trigger on the first
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDAnimationController : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    List<SpriteRenderer> flips = new List<SpriteRenderer>();

    /// <summary>
    /// Hashed once so the Animator calls skip string lookups.
    /// </summary>
    private int playAnimationID = Animator.StringToHash("playAnimation");
    private int indexID = Animator.StringToHash("animationIndex");
    private Direction direction;
    private AnimationType currentAnimation;

    public enum AnimationType
    {
        Idle,
        Walking,
        Escorting,
        Mopping,
        Lokieta
    }
    public enum Direction
    {
        Left,
        Right
    }

    public void PlayAnimation(AnimationType animation)
    {
        // currentAnimation starts as Idle (0), so a first PlayAnimation(Idle) changes nothing.
        if(currentAnimation != animation)
        {
            currentAnimation = animation;
            // The enum value is sent as the index, Idle 0 through Lokieta 4, so reordering the
            // enum changes which animation each index plays.
            animator.SetInteger(indexID, (int)animation);
            animator.SetTrigger(playAnimationID);
        }
    }

    public void SetDirection(Direction direction)
    {
        this.direction = direction;
        // Left sets flipX on every listed renderer and Right clears it.
        switch (direction)
        {
            case Direction.Left:
                foreach (var item in flips)
                {
                    item.flipX = true;
                }
                break;
            case Direction.Right:
                foreach (var item in flips)
                {
                    item.flipX = false;
                }
                break;
        }
    }

}
