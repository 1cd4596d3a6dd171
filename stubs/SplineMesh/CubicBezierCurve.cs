// Stand-in for the SplineMesh library's CubicBezierCurve (not in src): one cubic curve between two nodes, with an arc-length table.
using UnityEngine;

namespace SplineMesh
{
    internal class CubicBezierCurve
    {
        const int Steps = 30;

        readonly Vector3 p0, p1, p2, p3, up0, up1;
        readonly float[] distances = new float[Steps + 1]; // arc length at t = i / Steps
        public readonly float Length;

        public CubicBezierCurve(SplineNode n1, SplineNode n2)
        {
            p0 = n1.position;
            p1 = n1.direction;
            p2 = n2.position * 2f - n2.direction;
            p3 = n2.position;
            up0 = n1.up;
            up1 = n2.up;
            Vector3 prev = p0;
            for (int i = 1; i <= Steps; i++)
            {
                Vector3 p = Location((float)i / Steps);
                distances[i] = distances[i - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
            Length = distances[Steps];
        }

        Vector3 Location(float t)
        {
            float u = 1f - t;
            return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
        }

        Vector3 Tangent(float t)
        {
            float u = 1f - t;
            Vector3 d = (p1 - p0) * (3f * u * u) + (p2 - p1) * (6f * u * t) + (p3 - p2) * (3f * t * t);
            if (d.sqrMagnitude < 1e-12f) d = p3 - p0;
            return d.normalized;
        }

        /// <summary>
        /// No range check here, unlike SplineMesh, which throws for a distance below 0 or above
        /// Length; in this stub a distance past Length gives t = 1.
        /// </summary>
        public CurveSample GetSampleAtDistance(float d)
        {
            float t = 1f;
            for (int i = 1; i <= Steps; i++)
            {
                if (d <= distances[i])
                {
                    float seg = distances[i] - distances[i - 1];
                    float f = seg > 0f ? (d - distances[i - 1]) / seg : 0f;
                    t = (i - 1 + f) / Steps;
                    break;
                }
            }
            return new CurveSample(Location(t), Tangent(t), Vector3.Lerp(up0, up1, t).normalized, d, t);
        }
    }
}
