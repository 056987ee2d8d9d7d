using UnityEngine;

namespace Interactables
{
    /// <summary>
    /// Script is attached to guests in club
    /// Player can grab and throw them, what disables their AI for a while
    /// </summary>
    public class ClubGuest : MonoBehaviour, IGrabableObject, IHighlightable
    {
        [SerializeField] private Transform guestTransform;      // Guest object
        [SerializeField] private CrowdMember guestAgent;        // AI part
        [SerializeField] private Rigidbody guestRB;             // RigidBody for grabbing and throwing
        [SerializeField] private Collider guestCollider;        // Collider for raycasting
        [SerializeField] private BIllboard guestBillboard;      // Exclamation mark or whatever will be on the position indicator
        /// <summary>
        /// Seconds a thrown guest stays down before returning to Normal.
        /// </summary>
        [SerializeField] private float sleepingTime = 5;        // Time required to wake up guest

        private GuestStatus guestStatus = GuestStatus.Normal;   // Main guest status
        private IObjectGrabber objectGrabber;                   // Object, that grabbed guest
        
        // Main states
        private enum GuestPhysics { NoPhysics, ColliderOnly, FullPhysics }
        private enum GuestStatus { Normal, Grabbed, Thrown }

        /// <summary>
        /// Created on grab so the same instance can be started on throw and stopped on regrab.
        /// </summary>
        private System.Collections.IEnumerator wakeUpWaitCall;  // Saved call to be able to break wait if guest has been thrown again

        /// <summary>
        /// Guests start with the collider on and a kinematic body, so they block raycasts but are
        /// not moved by physics.
        /// </summary>
        private void Awake()
        {
            // Towards player
            guestBillboard.transform.LookAt(Camera.main.transform);

            // Setting up guest components 
            SetGuestPhysicsStatus(GuestPhysics.ColliderOnly);
        }

        /// <summary>
        /// Destroys guest
        /// </summary>
        public void DestroyGuest()
        {
            Destroy(guestAgent);
            // The agent goes at once; the object itself is removed 2 seconds later.
            Destroy(gameObject, 2f);
        }

        public void SwitchHightlight(HighlightStatus status)
        {
            // Empty. Highlighting held by guest is not needed yet
        }

        /// <summary>
        /// Is called from player script
        /// Interface Implementation
        /// Tries to grab guest
        /// If has been thrown - calls regrabbing
        /// If is in any other state and nobody else is holding it - grabs it
        /// If is being held - let it go
        /// </summary>
        /// <param name="grabber"></param>
        public void TryToGrabObject(IObjectGrabber grabber)
        {
            // Any player, the thrower too, can take the guest while it is Thrown; otherwise the
            // current holder keeps it.
            if (objectGrabber != null && (objectGrabber != grabber || guestStatus == GuestStatus.Thrown))
            {
                if (guestStatus != GuestStatus.Thrown)
                {
                    return;                 // Is locked from others if guest is doing other stuff
                }
                else
                {
                    objectGrabber = grabber;
                    objectGrabber.ApplyGrabLock(this);
                    ManageRegrabbedEvent();

                    return;                 // Guest was thrown, and move. Regrabbing
                }
            }
            else if (objectGrabber == null)
            {                
                objectGrabber = grabber;
                objectGrabber.ApplyGrabLock(this);
                ManageGrabbedEvent();

                return;                     // Regular grabbing
            }
            else if (objectGrabber != null)
            {                
                if (guestStatus == GuestStatus.Grabbed)
                {
                    objectGrabber.RemoveGrabLock(this);
                    objectGrabber = null;
                    ManageUnGrabbedEvent();

                    return;                 // Letting objet go
                }
            }                
        }

        /// <summary>
        /// Is called from player script
        /// Checks if it has been thrown by right player
        /// Removes lock and sends object towards vector3
        /// </summary>
        /// <param name="grabber"></param>
        public void TryToThrowObject(IObjectGrabber grabber, Vector3 throwDir, float throwForce)
        {
            // Only the current holder can throw, and a guest already Thrown cannot be thrown again
            // until regrabbed.
            if (objectGrabber != null && objectGrabber != grabber)
            {
                return;                         // This object is being held by somebody else
            }

            if (objectGrabber == null)
            {
                return;                         // Cannot be thrown if its not being held by any player
            }

            if (objectGrabber != null && guestStatus != GuestStatus.Thrown)
            {
                // The holder reference stays set after the throw, which is what lets anyone regrab
                // it while Thrown and what the wake-up clears.
                objectGrabber.RemoveGrabLock(this);

                ManageThrowEvent(throwDir, throwForce);

                return;                         // Throw when not already thrown
            } 
        }

        public Transform GetTransform()
        {
            return guestTransform;
        }

        #region Events
        /// <summary>
        /// After guest is grabbed, we need to disable AI and colider
        /// So that player doesnt collide with other characters visually
        /// </summary>
        private void ManageGrabbedEvent()
        {
            SetGuestPhysicsStatus(GuestPhysics.NoPhysics);

            guestAgent.Grab(true);        
            
            // Saving coroutine so that we can reset it in case of regrabbing
            wakeUpWaitCall = WaitForWakeUp();
            
            guestStatus = GuestStatus.Grabbed;
        }

        /// <summary>
        /// After object has been let go
        /// Restoring AI and collider
        /// </summary>
        private void ManageUnGrabbedEvent()
        {
            SetGuestPhysicsStatus(GuestPhysics.ColliderOnly);

            guestAgent.Grab(false);
            guestStatus = GuestStatus.Normal;
        }

        /// <summary>
        /// When thrown, changing status to thrown
        /// Enabling RB physics
        /// Throwing object
        /// Starting waiting for AI "wake up call"
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="force"></param>
        private void ManageThrowEvent(Vector3 direction, float force)
        {
            SetGuestPhysicsStatus(GuestPhysics.FullPhysics);

            guestRB.AddForce(direction * force, ForceMode.Impulse);
            guestStatus = GuestStatus.Thrown;

            // Stops the guest after sleepingTime unless a regrab stops it first.
            StartCoroutine(wakeUpWaitCall);
        }

        /// <summary>
        /// In regrabbing scenario we will stop "wake up call" (even if it was caused by someone else)
        /// We need to maintain every flow paused so it doesnt get ruined
        /// Stopping it and wait for carrying again
        /// </summary>
        private void ManageRegrabbedEvent()
        {
            // Stopping the old wait keeps a previous throw from waking the guest in someone's
            // hands.
            StopCoroutine(wakeUpWaitCall);

            SetGuestPhysicsStatus(GuestPhysics.NoPhysics);

            guestAgent.Grab(true);           
            wakeUpWaitCall = WaitForWakeUp();
            guestStatus = GuestStatus.Grabbed;
        }
        #endregion

        /// <summary>
        /// Thrown guest needs to rest before he can do other stuff
        /// Waiting here some time before we "wake him up" and reeturn him to normal status
        /// Can be called from throw and regrab events
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator WaitForWakeUp()
        {
            yield return new WaitForSeconds(sleepingTime);

            SetGuestPhysicsStatus(GuestPhysics.ColliderOnly);

            guestAgent.Grab(false);
            // Releases the last thrower so any player can grab the guest again.
            objectGrabber = null;
            guestStatus = GuestStatus.Normal;
            // Stands the guest upright after tumbling under physics.
            guestTransform.up = Vector3.up;
            
            guestBillboard.transform.LookAt(Camera.main.transform);
        }       

        /// <summary>
        /// Grabbed guests lose their collider so the carrier does not collide with them; the
        /// billboard shows only while carried.
        /// </summary>
        private void SetGuestPhysicsStatus(GuestPhysics status)
        {
            switch (status)
            {
                case GuestPhysics.NoPhysics:
                    {
                        guestBillboard.TurnedOn = true;
                        guestRB.isKinematic = true;
                        guestCollider.enabled = false;

                        break;
                    }
                case GuestPhysics.ColliderOnly:
                    {
                        guestBillboard.TurnedOn = false;
                        guestRB.isKinematic = true;
                        guestCollider.enabled = true;

                        break;
                    }
                case GuestPhysics.FullPhysics:
                    {
                        guestBillboard.TurnedOn = false;
                        guestRB.isKinematic = false;
                        guestCollider.enabled = true;

                        break;
                    }
            }
        }
    }
}
