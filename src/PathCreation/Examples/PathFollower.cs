/*
 * Moves its object along pathCreator's path each frame. It adds to a running distance, then
 * samples the position and rotation at that distance.
 */
using UnityEngine;

namespace PathCreation.Examples {
    // Moves along a path at constant speed.
    // Depending on the end of path instruction, will either loop, reverse, or stop at the end of the path.
    public class PathFollower : MonoBehaviour {

        public PathCreator pathCreator;
        public EndOfPathInstruction endOfPathInstruction;
        public float speed = 5;
        float distanceTravelled;

        /// <summary>
        /// The subscription happens only here, so pathCreator must be set before Start runs, as
        /// PathSpawner does right after instantiating.
        /// </summary>
        void Start() {
            if (pathCreator != null) {
                // Subscribed to the pathUpdated event so that we're notified if the path changes during the game
                pathCreator.pathUpdated += OnPathChanged;
            }
        }

        void OnDestroy() {
            if (pathCreator != null) {
                pathCreator.pathUpdated -= OnPathChanged;
            }
        }

        void Update() {
            if (pathCreator != null) {
                // The distance grows without limit, and endOfPathInstruction decides how distances
                // past the path's length map back onto it.
                distanceTravelled += speed * Time.deltaTime;
                transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
                transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);
            }
        }

        // If the path changes during the game, update the distance travelled so that the follower's position on the new path
        // is as close as possible to its position on the old path
        void OnPathChanged() {
            distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
        }
    }
}
