/*
 * Contract for objects a player can grab, throw and locate by transform, which must also be
 * highlightable.
 */
using UnityEngine;

namespace Interactables
{
    public interface IGrabableObject : IHighlightable
    {
        public void TryToGrabObject(IObjectGrabber grabber);

        public void TryToThrowObject(IObjectGrabber grabber, Vector3 throwDir, float throwForce);

        public Transform GetTransform();
    }
}
