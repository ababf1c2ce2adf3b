/*
 * On start, builds a Bezier path through the assigned waypoints and installs it on this object's
 * PathCreator. With no waypoints, the existing path stays.
 */
using UnityEngine;

namespace PathCreation.Examples {
    // Example of creating a path at runtime instead of using one placed in the editor.
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour {

        public bool closedLoop = true;
        public Transform[] waypoints;

        void Start() {
            if (waypoints.Length > 0) {
                // Create a new bezier path from the waypoints.
                BezierPath bezierPath = new BezierPath(waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator>().bezierPath = bezierPath;
            }
        }
    }
}
