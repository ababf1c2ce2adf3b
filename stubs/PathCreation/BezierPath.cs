/*
 * Stand-in replacement for Path Creator's core (BezierPath), written from its callers in
 * src/PathCreation/Examples. A cubic Bezier spline through the given points, with control points
 * placed automatically from Catmull-Rom tangents. The points are local to the PathCreator's
 * transform and kept as anchor, control, control, anchor, ... in a serialised list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation {
    [System.Serializable]
    public class BezierPath {

        [SerializeField]
        List<Vector3> points = new List<Vector3>();
        [SerializeField]
        bool isClosed;

        public BezierPath(Transform[] points, bool isClosed, PathSpace space) {
            this.isClosed = isClosed;
            Vector3[] anchors = new Vector3[points.Length];
            for (int i = 0; i < points.Length; i++) {
                Vector3 anchor = points[i].position;
                if (space == PathSpace.xy) {
                    anchor.z = 0;
                } else if (space == PathSpace.xz) {
                    anchor.y = 0;
                }
                anchors[i] = anchor;
            }

            int count = anchors.Length;
            for (int i = 0; i < count; i++) {
                this.points.Add(anchors[i]);
                if (!isClosed && i == count - 1) {
                    break;
                }
                int next = (i + 1) % count;
                this.points.Add(anchors[i] + Tangent(anchors, i) / 3);
                this.points.Add(anchors[next] - Tangent(anchors, next) / 3);
            }
        }

        // Catmull-Rom tangent at an anchor; the ends of an open path use their one neighbour.
        Vector3 Tangent(Vector3[] anchors, int i) {
            int count = anchors.Length;
            if (isClosed) {
                return (anchors[(i + 1) % count] - anchors[(i - 1 + count) % count]) / 2;
            }
            if (i == 0) {
                return anchors[1] - anchors[0];
            }
            if (i == count - 1) {
                return anchors[i] - anchors[i - 1];
            }
            return (anchors[i + 1] - anchors[i - 1]) / 2;
        }

        internal int NumSegments {
            get { return isClosed ? points.Count / 3 : (points.Count - 1) / 3; }
        }

        // Anchor, control, control, anchor of one segment; the last segment of a closed path ends
        // at the first anchor.
        internal Vector3[] GetPointsInSegment(int segmentIndex) {
            int start = segmentIndex * 3;
            return new Vector3[] { points[start], points[start + 1], points[start + 2], points[(start + 3) % points.Count] };
        }
    }
}
