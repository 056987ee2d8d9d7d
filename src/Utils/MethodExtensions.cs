/*
 * Small extension helpers. Awaiting a TimeSpan waits that long through Task.Delay, and a collider
 * can give a random point inside its world-space bounding box.
 */
using System.Threading.Tasks;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

namespace Utils
{
    public static class AwaitExtensions
    {
        public static TaskAwaiter GetAwaiter(this TimeSpan timeSpan)
        {
            return Task.Delay(timeSpan).GetAwaiter();
        }        
    }

    public static class ColliderExtensionMethods
    {
        /// <summary>
        /// Each axis is picked uniformly within the axis-aligned bounds, so the point can fall
        /// outside the collider's real shape.
        /// </summary>
        public static Vector3 GetRandomPointV3(this Collider collider)
        {
            var bounds = collider.bounds;

            return new Vector3(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
                UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
        }

        public static Vector2 GetRandomPointV2(this Collider collider)
        {
            var bounds = collider.bounds;

            // Uses the bounds' x and z, so the result's y component holds the world z.
            return new Vector2(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
        }
    }
}
