/*
 * Door station that meets the interactable area and highlight contracts but does nothing:
 * highlighting, interaction and all three colour actions are empty, so reaching it has no effect.
 */
using UnityEngine;

namespace Interactables
{
    public class DoorStation : MonoBehaviour, IInteractableArea, IHighlightable
    {
        public void SwitchHightlight(HighlightStatus status)
        {
           
        }

        public void TryToInteractWithArea(IInteractingPlayer player)
        {

        }

        public void TryBlueAction(IInteractingPlayer player)
        {
            
        }

        public void TryGreenAction(IInteractingPlayer player)
        {
            
        }

        public void TryYellowAction(IInteractingPlayer player)
        {
            
        }     
    }
}
