/*
 * Stand-in replacement for Path Creator's core (PathCreator), written from its callers in
 * src/PathCreation/Examples. It keeps the Bezier path, local to this transform, in a serialised
 * field, and gives it in world space as a VertexPath, rebuilt when the Bezier path is set or the
 * transform has moved.
 */
using UnityEngine;

namespace PathCreation {
    public class PathCreator : MonoBehaviour {

        public event System.Action pathUpdated;

        [SerializeField]
        BezierPath storedBezierPath;

        VertexPath vertexPath;
        Vector3 vertexPathPosition;
        Quaternion vertexPathRotation;
        Vector3 vertexPathScale;

        public BezierPath bezierPath {
            get { return storedBezierPath; }
            set {
                storedBezierPath = value;
                vertexPath = null;
                if (pathUpdated != null) {
                    pathUpdated();
                }
            }
        }

        public VertexPath path {
            get {
                if (vertexPath == null || transform.position != vertexPathPosition ||
                    transform.rotation != vertexPathRotation || transform.lossyScale != vertexPathScale) {
                    vertexPath = new VertexPath(storedBezierPath, transform);
                    vertexPathPosition = transform.position;
                    vertexPathRotation = transform.rotation;
                    vertexPathScale = transform.lossyScale;
                }
                return vertexPath;
            }
        }
    }
}
