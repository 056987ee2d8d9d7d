// Small working replacement for the BezierSolution package's BezierSpline, written for this
// project: the scene sets its control points, and GetPoint evaluates the curve.
using System.Collections.Generic;
using UnityEngine;

namespace BezierSolution
{
    public class BezierSpline : MonoBehaviour
    {
        /// <summary>Control points, relative to the spline's position.</summary>
        public List<Vector3> points = new List<Vector3>();

        /// <summary>The Bezier curve over the control points at t in 0..1 (de Casteljau).</summary>
        public Vector3 GetPoint(float t)
        {
            var p = new List<Vector3>(points);
            for (int n = p.Count - 1; n > 0; n--)
                for (int i = 0; i < n; i++) p[i] = p[i] + (p[i + 1] - p[i]) * t;
            return transform.position + (p.Count > 0 ? p[0] : Vector3.zero);
        }
    }
}
