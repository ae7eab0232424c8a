// Replacement for the BG Curve spline package: a curve is the polyline through its points, held
// in its own transform's space, and BGCcMath measures along it in world space.
using System;
using System.Linq;
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        /// <summary>The points, in this object's local space.</summary>
        public Vector3[] points = new Vector3[0];
    }

    public class BGCurveBaseMath
    {
        public enum Field { Position }
    }
}

namespace BansheeGz.BGSpline.Components
{
    public class BGCcMath : MonoBehaviour
    {
        Vector3[] WorldPoints()
        {
            var curve = GetComponent<BGCurve>();
            return curve.points.Select(curve.transform.TransformPoint).ToArray();
        }

        public Vector3 CalcByDistance(BGCurveBaseMath.Field field, float distance) => CalcByDistance(distance, out _);

        public Vector3 CalcTangentByDistance(float distance)
        {
            CalcByDistance(distance, out Vector3 tangent);
            return tangent;
        }

        /// <summary>The point at that distance along the curve, clamped to its ends, and the direction there.</summary>
        public Vector3 CalcByDistance(float distance, out Vector3 tangent)
        {
            var p = WorldPoints();
            tangent = Vector3.forward;
            for (int i = 1; i < p.Length; i++)
            {
                float length = (p[i] - p[i - 1]).magnitude;
                tangent = (p[i] - p[i - 1]) / length;
                if (distance <= length || i == p.Length - 1) return p[i - 1] + tangent * Math.Clamp(distance, 0, length);
                distance -= length;
            }
            return p.Length > 0 ? p[0] : Vector3.zero;
        }

        /// <summary>The curve's point nearest the given one, and its distance along the curve.</summary>
        public Vector3 CalcPositionByClosestPoint(Vector3 point, out float distance)
        {
            var p = WorldPoints();
            Vector3 best = p[0];
            float bestGap = float.MaxValue, along = 0;
            distance = 0;
            for (int i = 1; i < p.Length; i++)
            {
                Vector3 segment = p[i] - p[i - 1];
                float length = segment.magnitude;
                float t = Math.Clamp(Vector3.Dot(point - p[i - 1], segment) / (length * length), 0, 1);
                Vector3 q = p[i - 1] + segment * t;
                float gap = (point - q).sqrMagnitude;
                if (gap < bestGap)
                {
                    (best, bestGap, distance) = (q, gap, along + t * length);
                }
                along += length;
            }
            return best;
        }
    }
}
