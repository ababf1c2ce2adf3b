/*
 * The base for path-driven scene tools. TriggerUpdate calls the subclass's PathUpdated, and
 * OnDestroy raises onDestroyed for any subscribers.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    // Base class for any components in the scene that use a PathCreator reference, which needs to be assigned in the inspector.
    [ExecuteInEditMode]
    public abstract class PathSceneTool : MonoBehaviour
    {

        public PathCreator pathCreator;
        public bool autoUpdate = true;
        public event System.Action onDestroyed;
        /// <summary>
        /// Throws if pathCreator is unassigned, so callers check it first, as PathPlacer does.
        /// </summary>
        protected VertexPath path { get { return pathCreator.path; } }

        public void TriggerUpdate()
        {
            PathUpdated();
        }

        protected virtual void OnDestroy()
        {
            if (onDestroyed != null)
            {
                onDestroyed();
            }
        }

        protected abstract void PathUpdated();
    }
}
