/*
 * For each spawn point, clones the path prefab at that point's position and rotation and parents
 * the clone there. It then spawns a follower bound to that clone.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    public class PathSpawner : MonoBehaviour
    {
        public PathCreator pathPrefab;
        public PathFollower followerPrefab;
        public Transform[] spawnPoints;

        private void Start()
        {
            foreach (Transform trans in spawnPoints)
            {
                var instance = Instantiate(pathPrefab, trans.position, trans.rotation);
                var follower = Instantiate(followerPrefab);
                follower.pathCreator = instance;

                instance.transform.parent = trans;
            }
        }
    }
}
