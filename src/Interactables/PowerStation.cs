/*
 * Toggles a power object on and off each time any player interacts. There is no ownership lock,
 * and highlighting and the colour actions do nothing.
 */
using UnityEngine;

namespace Interactables
{
    public class PowerStation : MonoBehaviour, IInteractableArea, IHighlightable
    {
        [SerializeField] private GameObject powerObject;
        private bool isPowerEnabled;
        
        public void SwitchHightlight(HighlightStatus status)
        {
           
        }

        public void TryToInteractWithArea(IInteractingPlayer player)
        {
            // Flips the stored flag, so the object's state alternates with each interaction.
            SetPowerStatus(!isPowerEnabled);
        }

        public void TryGreenAction(IInteractingPlayer player)
        {
        }

        public void TryBlueAction(IInteractingPlayer player)
        {
            
        }

        public void TryYellowAction(IInteractingPlayer player)
        {
            
        }

        /// <summary>
        /// Public, so the power can also be set directly. It keeps the flag and the object's active
        /// state in step.
        /// </summary>
        public void SetPowerStatus(bool enabled)
        {
            isPowerEnabled = enabled;

            powerObject.SetActive(enabled);
        }     
    }
}
