// Stand-in for the SplineMesh library's Spline (not in src): cubic Bezier curves through nodes, sampled by distance, in the spline's local space.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SplineMesh
{
    public class Spline : MonoBehaviour
    {
        public List<SplineNode> nodes = new List<SplineNode>();
        public float Length;

        [NonSerialized] List<CubicBezierCurve> curves = new List<CubicBezierCurve>();

        void Awake() => RefreshCurves();

        // Nodes filled in after AddComponent (host scenes) are taken into account before the first Update.
        void Start() => RefreshCurves();

        public void RefreshCurves()
        {
            curves = new List<CubicBezierCurve>();
            Length = 0f;
            if (nodes == null) return;
            for (int i = 0; i + 1 < nodes.Count; i++)
            {
                var c = new CubicBezierCurve(nodes[i], nodes[i + 1]);
                curves.Add(c);
                Length += c.Length;
            }
        }

        public CurveSample GetSampleAtDistance(float d)
        {
            // Curves are rebuilt here only when their count no longer matches the nodes, so a node
            // moved in place keeps its old curves until RefreshCurves is called, whereas
            // SplineMesh recomputes a curve whenever one of its nodes changes.
            if (curves == null || nodes == null || curves.Count != Math.Max(0, nodes.Count - 1)) RefreshCurves();
            if (d < 0 || d > Length)
                throw new ArgumentException(string.Format("Distance must be between 0 and spline length ({0}). Given distance was {1}.", Length, d));
            if (curves.Count == 0)
            {
                if (nodes == null || nodes.Count == 0) throw new ArgumentException("Spline has no node.");
                var n = nodes[0];
                return new CurveSample(n.position, n.direction - n.position, n.up, 0f, 0f);
            }
            foreach (var c in curves)
            {
                if (d > c.Length && c != curves[curves.Count - 1]) { d -= c.Length; continue; }
                return c.GetSampleAtDistance(Mathf.Min(d, c.Length));
            }
            throw new InvalidOperationException();
        }
    }

    [Serializable]
    public class SplineNode
    {
        public Vector3 position;
        public Vector3 direction;
        public Vector3 up = Vector3.up;

        public SplineNode() { }
        public SplineNode(Vector3 position, Vector3 direction)
        {
            this.position = position;
            this.direction = direction;
        }
    }

    public struct CurveSample
    {
        public readonly Vector3 location;
        public readonly Vector3 tangent;
        public readonly Vector3 up;
        public readonly float distanceInCurve;
        public readonly float timeInCurve;

        public CurveSample(Vector3 location, Vector3 tangent, Vector3 up, float distanceInCurve, float timeInCurve)
        {
            this.location = location;
            this.tangent = tangent;
            this.up = up;
            this.distanceInCurve = distanceInCurve;
            this.timeInCurve = timeInCurve;
        }

        public Quaternion Rotation => Quaternion.LookRotation(tangent, up);
    }

    /// <summary>
    /// Only insertIndex is kept here; the SplineMesh class also carries the kind of change and the
    /// added and removed items.
    /// </summary>
    public class ListChangedEventArgs<T> : EventArgs
    {
        public int insertIndex;
    }
}
