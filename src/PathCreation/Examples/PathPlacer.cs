/*
 * An edit-mode tool that rebuilds a row of prefab copies under holder whenever the path updates,
 * clearing the old copies first.
 */
using UnityEngine;

namespace PathCreation.Examples {
    // Places copies of a prefab at regular distances along the path
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool {

        public GameObject prefab;
        public GameObject holder;

        public float spacing = 3;
        const float minSpacing = .1f;

        void Generate() {
            if (pathCreator != null && prefab != null && holder != null) {

                DestroyObjects();

                VertexPath path = pathCreator.path;

                // The 0.1 floor keeps the loop below from running forever on zero or negative
                // spacing.
                spacing = Mathf.Max(minSpacing, spacing);
                float dst = 0;

                // Copies go at 0, then spacing, then twice spacing, while the distance is below
                // the length: length 10 with spacing 3 places them at 0, 3, 6 and 9.
                while (dst < path.length) {
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        void DestroyObjects() {
            int numChildren = holder.transform.childCount;
            // Walks backwards so each removal does not shift the indices still to visit.
            for (int i = numChildren - 1; i >= 0; i--) {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }

        protected override void PathUpdated() {
            if (pathCreator != null) {
                Generate();
            }
        }
    }
}
