/*
 * Runs the player's per-frame interaction logic. A trigger sphere sized to maxDistanceFromPlayer
 * collects nearby grabable objects, and the closest one inside the view cone is highlighted.
 * Button presses go to mopping, the current interactable area, the highlighted object or the held
 * object. Each Update refreshes highlights before reading input, then sets the facing side and the
 * looping animation. Areas and grabable objects call back through the public lock methods, which
 * share lockedGrabable, currentArea and isUnderAreaInfluence with the per-frame code; only one
 * held object and one saved parent are tracked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interactables
{
    public class PlayerInteractor : MonoBehaviour, IInteractingPlayer, IObjectGrabber
    {
        [SerializeField] private XDAnimationController animationController;
        [SerializeField] private PlayerInput playerInput;
        [SerializeField] private PlayerMopper playerMopper;
        [SerializeField] private Transform playerTransform;
        [SerializeField] private Transform guestHolderTransform;
        [SerializeField] private SphereCollider interactablesTrigger;
        /// <summary>
        /// Distance in world units; Start copies it into the trigger radius, so it decides which
        /// objects can enter nearbyGrabables.
        /// </summary>
        [SerializeField] private float maxDistanceFromPlayer;
        /// <summary>
        /// Half-angle of the view cone in degrees: Vector3.Angle returns 0 to 180, so a value of 45
        /// admits objects within 45 degrees either side of forward.
        /// </summary>
        [SerializeField] private float maxAngleFromPlayerRotation;

        [SerializeField] private float grabableThrowingForce;
        /// <summary>
        /// Seconds the throw animation is left to play before UpdateAnimations resumes choosing
        /// animations.
        /// </summary>
        [SerializeField] private float lokietaWaitTime;

        /// <summary>
        /// Filled and emptied by the trigger callbacks, without duplicates.
        /// </summary>
        List<IGrabableObject> nearbyGrabables = new List<IGrabableObject>();
        IGrabableObject highlightedGrabable;
        /// <summary>
        /// Object currently held; inside this class it is set and cleared only by ApplyGrabLock and
        /// RemoveGrabLock.
        /// </summary>
        IGrabableObject lockedGrabable;

        IInteractableArea currentArea;

        /// <summary>
        /// Parent the held object had before it was grabbed, restored on release.
        /// </summary>
        Transform oldGuestParent;

        /// <summary>
        /// Set while an area locks the player in place; it blocks mopping.
        /// </summary>
        bool isUnderAreaInfluence = false;
        float animWaitTime = 0;


        private void Start()
        {
            interactablesTrigger.radius = maxDistanceFromPlayer;
        }

        private void Update()
        {
            // Highlights are refreshed before input is read, so a B press grabs the object
            // highlighted this frame.
            UpdateHighlights();
            ProcessActionInput();
            UpdateAnimationSide();
            UpdateAnimations();
        }

        private void UpdateHighlights()
        {
            // Inside an area every button goes to the area, so no object stays highlighted.
            if(currentArea != null)
            {
                highlightedGrabable?.SwitchHightlight(HighlightStatus.HighlightOff);
                lockedGrabable?.SwitchHightlight(HighlightStatus.HighlightOff);
                highlightedGrabable = null;
                return;
            }

            // While an object is held nothing else is highlighted; keeping highlightedGrabable
            // null also lets ProcessActionInput reach its held-object branch.
            if (lockedGrabable != null)
            {
                if(highlightedGrabable == null)
                {
                    return;
                }

                if (highlightedGrabable == lockedGrabable)
                {
                    highlightedGrabable.SwitchHightlight(HighlightStatus.HighlightOff);
                    highlightedGrabable = null;
                    return;
                }
                else if (highlightedGrabable != lockedGrabable)
                {
                    highlightedGrabable.SwitchHightlight(HighlightStatus.HighlightOff);
                    lockedGrabable.SwitchHightlight(HighlightStatus.HighlightOff);
                    highlightedGrabable = null;
                    return;
                }
            }

            if(nearbyGrabables.Count == 0)
            {
                highlightedGrabable?.SwitchHightlight(HighlightStatus.HighlightOff);
                highlightedGrabable = null;
                return;
            }

            // Only objects inside the view cone compete for the highlight.
            List<IGrabableObject> possibleGrabables = nearbyGrabables.FindAll(i => IsWithinPlayerVision(i));

            if(possibleGrabables.Count == 0)
            {
                if(highlightedGrabable != null)
                {
                    highlightedGrabable.SwitchHightlight(HighlightStatus.HighlightOff);
                    highlightedGrabable = null;
                }
                return;
            }

            IGrabableObject closestInteractable = GetClosestInteractable(possibleGrabables);

            // Switching only when the closest object changes avoids toggling the same highlight
            // every frame.
            if (closestInteractable == highlightedGrabable)
            {
                return;
            }
            else
            {
                highlightedGrabable?.SwitchHightlight(HighlightStatus.HighlightOff);
                closestInteractable.SwitchHightlight(HighlightStatus.HighlightOn);
                highlightedGrabable = closestInteractable;
            }
        }

        private bool IsWithinPlayerVision(IGrabableObject grabable)
        {
            // A null transform excludes the object, which also keeps GetClosestInteractable from
            // reading a missing position.
            if (grabable == null || grabable.GetTransform() == null)
            {
                return false;
            }

            return Vector3.Angle(playerTransform.forward, grabable.GetTransform().position - playerTransform.position) < maxAngleFromPlayerRotation;
        }

        /// <summary>
        /// Needs a non-empty list; the strict less-than keeps the earliest entry on ties, so
        /// distances 2, 1, 1 pick the second entry.
        /// </summary>
        private IGrabableObject GetClosestInteractable(List<IGrabableObject> grabables)
        {
            IGrabableObject closestGrabable = grabables[0];
            float closestDistance = Vector3.Distance(playerTransform.position, grabables[0].GetTransform().position);

            for (int i = 1; i < grabables.Count; i++)
            {
                float distance = Vector3.Distance(playerTransform.position, grabables[i].GetTransform().position);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestGrabable = grabables[i];
                }
            }

            return closestGrabable;
        }

        private void UpdateAnimations()
        {
            // A throw sets animWaitTime, for example 0.5 seconds, and the countdown leaves that
            // animation untouched until it drops to zero or below.
            if(animWaitTime > 0)
            {
                animWaitTime -= Time.deltaTime;
                return;
            }

            // Modes other than Unlocked and LockedMovement, such as LockedAll during mopping, play
            // nothing here, so the animation started with the lock keeps running.
            if(playerInput.LockMode == PlayerInputLockMode.Unlocked)
            {
                if(lockedGrabable != null)
                {
                    animationController.PlayAnimation(XDAnimationController.AnimationType.Escorting);
                }
                else if(playerInput.GetMovementVector().magnitude > 0)
                {
                    animationController.PlayAnimation(XDAnimationController.AnimationType.Walking);
                }
                else
                {
                    animationController.PlayAnimation(XDAnimationController.AnimationType.Idle);
                }
                return;
            }
            else if(playerInput.LockMode == PlayerInputLockMode.LockedMovement)
            {
                animationController.PlayAnimation(XDAnimationController.AnimationType.Idle);
                return;
            }
        }
        private void ProcessActionInput()
        {
            // Mopping needs empty hands and no area lock. It locks all input for the mopping
            // duration and returns, so inside an area that is not locking the player, Y mops
            // instead of reaching TryYellowAction.
            if(lockedGrabable == null && !isUnderAreaInfluence)
            {
                if (playerInput.Get_Y_Button())
                {
                    playerInput.SetInputLockMode(PlayerInputLockMode.LockedAll, playerMopper.MoppingTime);
                    playerMopper.MopUpPukes();
                    animationController.PlayAnimation(XDAnimationController.AnimationType.Mopping);
                    return;
                }
            }

            if (currentArea != null)
            {
                if (playerInput.Get_B_Button())
                {
                    currentArea.TryToInteractWithArea(this);
                }

                if (playerInput.Get_A_Button())
                {
                    currentArea.TryGreenAction(this);
                }

                if (playerInput.Get_X_Button())
                {
                    currentArea.TryBlueAction(this);
                }

                if (playerInput.Get_Y_Button())
                {
                    currentArea.TryYellowAction(this);
                }
                // Returning here keeps area button presses from also grabbing or throwing.
                return;
            }

            // The held-object branch runs only when nothing is highlighted, which UpdateHighlights
            // ensures while an object is held.
            if(highlightedGrabable != null)
            {
                if (playerInput.Get_B_Button())
                {
                    highlightedGrabable.TryToGrabObject(this);
                }
            }
            else if(lockedGrabable != null)
            {
                if (playerInput.Get_B_Button())
                {
                    lockedGrabable.TryToGrabObject(this);
                }

                if (playerInput.Get_X_Button())
                {
                    // Throws along the player's facing and starts the wait that keeps
                    // UpdateAnimations from replacing the throw animation.
                    lockedGrabable.TryToThrowObject(this, playerTransform.forward, grabableThrowingForce);
                    animWaitTime = lokietaWaitTime;
                    animationController.PlayAnimation(XDAnimationController.AnimationType.Lokieta);
                }
            }
        }

        private void UpdateAnimationSide()
        {
            Vector3 movementVector = playerInput.GetMovementVector();
            Vector3 aimingVector = playerInput.GetAimingVector();

            // Horizontal movement picks the facing; zero x keeps the side the player faces.
            if (movementVector.x > 0)
            {
                animationController.SetDirection(XDAnimationController.Direction.Left);
            }
            else if (movementVector.x < 0)
            {
                animationController.SetDirection(XDAnimationController.Direction.Right);
            }

            // Aiming is applied after movement, so with standard controls a horizontal aim
            // overrides the side chosen by movement.
            if (!playerInput.UseAlternateControls)
            {
                if (aimingVector.x > 0)
                {
                    animationController.SetDirection(XDAnimationController.Direction.Left);
                }
                else if (aimingVector.x < 0)
                {
                    animationController.SetDirection(XDAnimationController.Direction.Right);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            IGrabableObject grabable = other.GetComponent<IGrabableObject>();

            // Duplicates are skipped because List.Remove drops only one occurrence, so a single
            // exit clears the object.
            if(grabable != null && !nearbyGrabables.Contains(grabable))
            {
                nearbyGrabables.Add(grabable);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            IGrabableObject grabable = other.GetComponent<IGrabableObject>();

            if (grabable != null && nearbyGrabables.Contains(grabable))
            {
                nearbyGrabables.Remove(grabable);
            }
        }

        public void LockPlayerInPlace()
        {
            // Marks area control, so ProcessActionInput blocks mopping while movement is locked.
            isUnderAreaInfluence = true;
            playerInput.SetInputLockMode(PlayerInputLockMode.LockedMovement, 0f);
        }

        public void UnlockPlayerMovement()
        {
            isUnderAreaInfluence = false;
            playerInput.SetInputLockMode(PlayerInputLockMode.Unlocked, 0f);
        }

        public void ApplyGrabLock(IGrabableObject grabable)
        {
            lockedGrabable = grabable;
            // The original parent is saved before reparenting so that RemoveGrabLock can put the
            // object back.
            oldGuestParent = grabable.GetTransform().parent;

            // Parenting under guestHolderTransform at local zero makes the object follow the
            // player at the holder's position.
            lockedGrabable.GetTransform().SetParent(guestHolderTransform);
            lockedGrabable.GetTransform().localPosition = Vector3.zero;
        }

        public void RemoveGrabLock(IGrabableObject grabable)
        {
            // Works on the stored lockedGrabable and saved parent, so ApplyGrabLock must have run
            // first; with a null lockedGrabable this line throws.
            lockedGrabable.GetTransform().SetParent(oldGuestParent);
            lockedGrabable = null;
        }

        public void SetNewArea(IInteractableArea area)
        {
            // A non-null area takes over every button and clears highlights; null returns control
            // to grabbing.
            currentArea = area;
        }
    }
}
