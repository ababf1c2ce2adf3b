/*
 * A level on the map whose completion each subclass decides. Whether it is visible or unlocked
 * depends on the completion of the nodes in dependencies.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LevelNode : MonoBehaviour
{
    public Stage stage;
    public PowerColor color;
    public float positionAngle;
    public float overridePositionOffset;
    public List<LevelNode> dependencies;
    public GameObject connectorPrefab;

    public Vector2 overridePosition = Vector2.zero;
    public List<LevelNode> nextLevels = new List<LevelNode>();
    public int buildIndex = -1;

    public enum Stage
    {
        CUSTOM, ONE, TWO, THREE
    }

    public abstract bool IsCompleted();
    
    /// <summary>
    /// An empty dependency list returns true, since the loop finds nothing incomplete.
    /// </summary>
    public bool AllDependenciesAreCompleted()
    {
        foreach (var d in dependencies)
        {
            if (!d.IsCompleted())
            {
                return false;
            }
        }
        return true;
    }

    public bool AnyDependencyIsCompleted()
    {
        // This check comes first because the loop alone would return false for a root node with no
        // dependencies.
        if (dependencies.Count == 0)
        {
            return true;
        }

        foreach (var d in dependencies)
        {
            if (d.IsCompleted())
            {
                return true;
            }
        }
        return false;
    }
}
