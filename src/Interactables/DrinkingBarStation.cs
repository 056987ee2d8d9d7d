/*
 * Runs a drink-making station for one player at a time. Entering locks the player, subscribes to
 * the drink UI's OnDrinkMade and the queue's OnQueueChanged, and shows the drink for whoever is
 * first in the queue. Leaving unlocks the player, hides the UI and removes both handlers, so
 * events raised while nobody is at the bar are not handled here. Each finished drink moves the
 * queue on and adds 10 to AppManager.money. The colour actions add ingredients only for the
 * current holder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interactables
{
    public class DrinkingBarStation : MonoBehaviour, IInteractableArea, IHighlightable
    {
        [SerializeField] private MakeDrinkUI makeDrinkUI;
        
        [SerializeField] private DrinkQueue drinkingQueue;

        private IInteractingPlayer interactingPlayer;

        [SerializeField] private RectTransform interactionUIButton;

        private void Start()
        {
            // Hidden at start, so the UI appears only once a player holds the station and a drink
            // is set.
            makeDrinkUI.gameObject.SetActive(false);
        }

        public void SwitchHightlight(HighlightStatus status)
        {
            interactionUIButton?.gameObject?.SetActive(status == HighlightStatus.HighlightOn);
        }

        public void TryToInteractWithArea(IInteractingPlayer player)
        {
            // Another player is already at the bar, so this call is ignored.
            if(interactingPlayer != null && interactingPlayer != player)
            {
                return;
            }

            if (interactingPlayer == null)
            {
                interactingPlayer = player;
                interactingPlayer.LockPlayerInPlace();
                interactionUIButton?.gameObject?.SetActive(false);

                // These subscriptions are paired with the removals on leave. Subscribing twice
                // without removing would run each handler twice per event.
                makeDrinkUI.OnDrinkMade += OnDrinkMade;
                drinkingQueue.OnQueueChanged += OnQueueChanged;
                
                // Shows the current head of the queue at once instead of waiting for the next
                // queue change. SetDrink hides the UI if the member or the drink is null.
                SetDrink(drinkingQueue.GetNextMember(), drinkingQueue.GetNextDrink());

                return;
            }

            // Only the current holder can get here, because every other player returned above, so
            // this is the leave path.
            if (interactingPlayer != null)
            {
                interactingPlayer.UnlockPlayerMovement();
                interactingPlayer = null;
                interactionUIButton?.gameObject?.SetActive(true);
                
                makeDrinkUI.gameObject.SetActive(false);
                makeDrinkUI.OnDrinkMade -= OnDrinkMade;
                drinkingQueue.OnQueueChanged -= OnQueueChanged;

                return;
            }
        }    
        
        private void OnDrinkMade()
        {
            // The queue is told first and the money is added after. Any queue change this raises
            // reaches OnQueueChanged while the player is still subscribed.
            drinkingQueue.DrinkPassed();
            AppManager.money += 10;
        }

        private void OnQueueChanged(List<CrowdMember> queueList)
        {
            Debug.Log("OnQueueChanged");

            // Empty queue: nobody is waiting, so the drink UI is hidden and no drink is set.
            if (queueList.Count == 0)
            {
                makeDrinkUI.gameObject.SetActive(false);
                
                return;
            }

            // The first entry in the list is the member served next, and the matching drink comes
            // from the queue itself.
            SetDrink(queueList[0], drinkingQueue.GetNextDrink());
        }

        private void SetDrink(CrowdMember crowdMember, Drink drink)
        {
            // Null guard for both the member and the drink, so an empty queue on entry just leaves
            // the UI hidden.
            if(crowdMember == null || drink == null)
            {
                makeDrinkUI.gameObject.SetActive(false);
                return;
            }

            makeDrinkUI.gameObject.SetActive(true);
            // Pins the UI to the customer with a fixed offset of (0, 2.36, -0.41) from the
            // customer's transform.
            makeDrinkUI.uiTargetPosition.SetTarget(crowdMember.transform, new Vector3(0, 2.36f, -0.41f));
            makeDrinkUI.SetDrink(drink);
        }

        public void TryGreenAction(IInteractingPlayer player)
        {
            // Only the holder may add ingredients, and a free station ignores every press.
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }

            GreenIngreedientAdded();
        }

        public void TryBlueAction(IInteractingPlayer player)
        {
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }

            BlueIngreedientAdded();
        }

        public void TryYellowAction(IInteractingPlayer player)
        {
            if (interactingPlayer == null || interactingPlayer != player)
            {
                return;
            }
        
            YellowIngreedientAdded();
        }

        /// <summary>
        /// Each colour maps to one drink ingredient: green to A, blue to X and yellow to Y.
        /// </summary>
        private void GreenIngreedientAdded()
        {
            makeDrinkUI.ButtonPressed(Drink.DrinkEnum.A);
        }

        private void BlueIngreedientAdded()
        {
            makeDrinkUI.ButtonPressed(Drink.DrinkEnum.X);
        }

        private void YellowIngreedientAdded()
        {
            makeDrinkUI.ButtonPressed(Drink.DrinkEnum.Y);
        }
    }
}
