/*
 * Removes a puke object after a delay. The first RemoveObject call starts a wait, and when it ends
 * AppManager.pukes goes down by one and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interactables
{
    public class RemoveablePuke : MonoBehaviour, IRemovableObject
    {
        private bool isBeingRemoved;
        private float waitTime;

        public void RemoveObject(float removalWaitTime)
        {
            // A repeated call is refused with an error, so the counter is decremented only once.
            if (isBeingRemoved)
            {
                Debug.LogError("Remove object method has been already called for this removeable object. Aborting.");
                return;
            }

            waitTime = removalWaitTime;
            StartCoroutine(WaitAndRemovePuke());
        }

        public bool IsBeingRemoved()
        {
            return isBeingRemoved;
        }

        System.Collections.IEnumerator WaitAndRemovePuke()
        {
            // StartCoroutine runs this up to the first yield at once, so the flag is already true
            // when RemoveObject returns.
            isBeingRemoved = true;
            yield return new WaitForSeconds(waitTime);
            RemovePuke();
        }
        
        private void RemovePuke()
        {
            AppManager.pukes--;
            Destroy(gameObject);
        }
    }
}
