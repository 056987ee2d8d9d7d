using UnityEngine;

namespace Interactables
{
    /// <summary>
    /// Core class in player interactions with interactables
    /// Tracks IInteractableArea with highlighting on/off
    /// Sends if they are in range to PlayerInteractor
    /// </summary>
    public class PlayerAreaInteractor : MonoBehaviour
    {
        [SerializeField] private PlayerInteractor interactor;

        private IInteractableArea currentArea;      // Tracks current IInteractableArea

        //Event checks if IInteractableArea is in trigger 
        //      - turns Highlight on if yes
        //      - sets IInteractableArea to PlayerInteractor
        private void OnTriggerEnter(Collider other)
        {
            // Only colliders that carry an IInteractableArea count; the newest one entered becomes
            // current.
            var interactable = other.GetComponent<IInteractableArea>();

            if (interactable != null)
            {
                currentArea = interactable;
                currentArea.SwitchHightlight(HighlightStatus.HighlightOn);
                interactor.SetNewArea(currentArea);
            }
        }

        //Event checks if IInteractableArea has gone out of trigger
        //      - turns Highlight off
        //      - removes IInteractableArea to PlayerInteractor to null
        private void OnTriggerExit(Collider other)
        {
            var interactable = other.GetComponent<IInteractableArea>();

            if (interactable != null)
            {
                // Highlight is cleared for any area left, even one that is not current.
                interactable.SwitchHightlight(HighlightStatus.HighlightOff);
            }

            // Leaving an older area does not clear the current one, so with overlapping areas the
            // last entered stays set.
            if (interactable == currentArea)
            {
                currentArea = null;
                interactor.SetNewArea(null);
            }
        }
    }
}
