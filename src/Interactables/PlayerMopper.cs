/*
 * Tracks removable objects inside a sphere trigger sized to moppingRadius. When PlayerInteractor
 * calls MopUpPukes on a Y press, it starts removal of each tracked object not already being
 * removed, each with its own random duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interactables
{
    public class PlayerMopper : MonoBehaviour
    {
        [SerializeField] private float moppingRadius;
        [SerializeField] private float moppingTime;
        [SerializeField] private float minPukeRemovalTime;
        [SerializeField] private float maxPukeRemovalTime;

        List<IRemovableObject> pukesToMopUp = new List<IRemovableObject>();

        /// <summary>
        /// PlayerInteractor uses this as the length of the full input lock while mopping.
        /// </summary>
        public float MoppingTime => moppingTime;

        // Start is called before the first frame update
        void Start()
        {
            // Needs a SphereCollider on this object; otherwise GetComponent returns null and
            // setting the radius throws.
            SphereCollider trigger = GetComponent<SphereCollider>();
            trigger.radius = moppingRadius;
        }

        public void MopUpPukes()
        {
            for(int i = 0; i < pukesToMopUp.Count; i++)
            {
                if(pukesToMopUp[i] != null && pukesToMopUp[i].IsBeingRemoved() == false)
                {
                    // Random.Range with floats includes both ends, so limits of 1 and 3 give a
                    // removal time from 1 to 3 seconds.
                    pukesToMopUp[i].RemoveObject(UnityEngine.Random.Range(minPukeRemovalTime, maxPukeRemovalTime));
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            IRemovableObject puke = other.GetComponent<IRemovableObject>();

            if(puke == null)
            {
                return;
            }

            // Skipping duplicates means a single exit removes the object.
            if(pukesToMopUp.Contains(puke))
            {
                return;
            }

            pukesToMopUp.Add(puke);
        }

        private void OnTriggerExit(Collider other)
        {
            IRemovableObject puke = other.GetComponent<IRemovableObject>();

            if (puke == null)
            {
                return;
            }

            if (!pukesToMopUp.Contains(puke))
            {
                return;
            }

            pukesToMopUp.Remove(puke);
        }
    }
}
