/*
 * Stand-in replacement for Path Creator's core (VertexPath), written from its callers in
 * src/PathCreation/Examples. The Bezier path sampled in world space into vertices at most
 * vertexSpacing apart, with points and rotations interpolated between them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation {
    public class VertexPath {

        const float vertexSpacing = .1f;

        List<Vector3> vertices = new List<Vector3>();
        // Distance along the path of each vertex.
        List<float> distances = new List<float>();

        public float length { get; private set; }

        public VertexPath(BezierPath bezierPath, Transform transform) {
            for (int segment = 0; segment < bezierPath.NumSegments; segment++) {
                Vector3[] p = bezierPath.GetPointsInSegment(segment);
                for (int i = 0; i < 4; i++) {
                    p[i] = transform.TransformPoint(p[i]);
                }
                // The control polygon is at least as long as the curve, so the vertices end up at
                // most vertexSpacing apart.
                float controlLength = Vector3.Distance(p[0], p[1]) + Vector3.Distance(p[1], p[2]) + Vector3.Distance(p[2], p[3]);
                int divisions = Mathf.Max(1, Mathf.CeilToInt(controlLength / vertexSpacing));
                if (segment == 0) {
                    AddVertex(p[0]);
                }
                for (int i = 1; i <= divisions; i++) {
                    float t = i / (float)divisions;
                    float u = 1 - t;
                    AddVertex(u * u * u * p[0] + 3 * u * u * t * p[1] + 3 * u * t * t * p[2] + t * t * t * p[3]);
                }
            }
        }

        void AddVertex(Vector3 vertex) {
            if (vertices.Count > 0) {
                length += Vector3.Distance(vertices[vertices.Count - 1], vertex);
            }
            vertices.Add(vertex);
            distances.Add(length);
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop) {
            float t;
            int i = FindSegment(dst, endOfPathInstruction, out t);
            return Vector3.Lerp(vertices[i], vertices[i + 1], t);
        }

        // Faces along the path, the way it runs from start to end.
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop) {
            float t;
            int i = FindSegment(dst, endOfPathInstruction, out t);
            return Quaternion.LookRotation(vertices[i + 1] - vertices[i]);
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint) {
            float closestSqrDistance = float.MaxValue;
            float closestDistanceAlongPath = 0;
            for (int i = 0; i < vertices.Count - 1; i++) {
                Vector3 edge = vertices[i + 1] - vertices[i];
                float t = Mathf.Clamp01(Vector3.Dot(worldPoint - vertices[i], edge) / edge.sqrMagnitude);
                float sqrDistance = (vertices[i] + t * edge - worldPoint).sqrMagnitude;
                if (sqrDistance < closestSqrDistance) {
                    closestSqrDistance = sqrDistance;
                    closestDistanceAlongPath = Mathf.Lerp(distances[i], distances[i + 1], t);
                }
            }
            return closestDistanceAlongPath;
        }

        // Maps dst onto [0, length] as the instruction says, then returns the index of the vertex
        // that starts the edge holding it, and how far along that edge it lies (0 to 1).
        int FindSegment(float dst, EndOfPathInstruction endOfPathInstruction, out float t) {
            switch (endOfPathInstruction) {
                case EndOfPathInstruction.Loop:
                    dst = Mathf.Repeat(dst, length);
                    break;
                case EndOfPathInstruction.Reverse:
                    dst = Mathf.PingPong(dst, length);
                    break;
                case EndOfPathInstruction.Stop:
                    dst = Mathf.Clamp(dst, 0, length);
                    break;
            }
            int index = distances.BinarySearch(dst);
            if (index < 0) {
                // The complement is the first vertex further along than dst.
                index = ~index - 1;
            }
            index = Mathf.Clamp(index, 0, vertices.Count - 2);
            t = Mathf.InverseLerp(distances[index], distances[index + 1], dst);
            return index;
        }
    }
}
