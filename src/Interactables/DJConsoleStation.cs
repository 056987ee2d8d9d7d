/*
 * Lets one player at a time occupy a DJ console and turns that player's colour actions into button
 * presses on the DjBox. The first TryToInteractWithArea call on a free station locks the player in
 * place, hides the prompt and shows the vinyl image. The same player's next call reverses all
 * three and frees the station. The colour actions do nothing unless they come from the player who
 * currently holds the station.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interactables
{
    public class DJConsoleStation : MonoBehaviour, IInteractableArea, IHighlightable
    {
        /// <summary>
        /// Player who holds the station; null means it is free. While it is set, every other player
        /// is refused.
        /// </summary>
        private IInteractingPlayer interactingPlayer;

        [SerializeField] private RectTransform interactionUIButton;

        [SerializeField] private RawImage vinylImage;

        [SerializeField] private DjBox djBox;

        public void SwitchHightlight(HighlightStatus status)
        {
            // The prompt is shown only while highlighted, and it is hidden again when a player
            // takes the station.
            interactionUIButton?.gameObject?.SetActive(status == HighlightStatus.HighlightOn);
        }

        public void TryToInteractWithArea(IInteractingPlayer player)
        {
            // Another player is already at the console, so this call is ignored.
            if (interactingPlayer != null && interactingPlayer != player)
            {
                return;
            }

            if (interactingPlayer == null)
            {
                interactingPlayer = player;
                interactingPlayer.LockPlayerInPlace();
                interactionUIButton?.gameObject?.SetActive(false);
                vinylImage.gameObject.SetActive(true);
                
                return;
            }

            // Only the current holder can get here, because every other player returned above, so
            // this is the leave path.
            if (interactingPlayer != null)
            {
                interactionUIButton?.gameObject?.SetActive(true);
                interactingPlayer.UnlockPlayerMovement();
                interactingPlayer = null;
                vinylImage.gameObject.SetActive(false);
                
                return;
            }
        }        

        public void TryGreenAction(IInteractingPlayer player)
        {
            // Rejects the call when the station is free or held by someone else, so only the
            // holder's presses reach the DjBox.
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }

            GreenBeatPlayed();
        }

        public void TryBlueAction(IInteractingPlayer player)
        {
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }

            BlueBeatPlayed();
        }

        public void TryYellowAction(IInteractingPlayer player)
        {
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }
        
            YellowBeatPlayed();
        }

        /// <summary>
        /// Each colour maps to one DjBox input: green to A, blue to X and yellow to Y.
        /// </summary>
        private void GreenBeatPlayed()
        {
            djBox.ButtonPress(DjBox.InputType.A);
        }

        private void BlueBeatPlayed()
        {
            djBox.ButtonPress(DjBox.InputType.X);
        }

        private void YellowBeatPlayed()
        {
            djBox.ButtonPress(DjBox.InputType.Y);
        }
    }
}
