/*
 * Runs once when the map loads. A connector shows only if its source level is completed, and a
 * node shows when its dependencies allow it.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour
{
    LevelNode[] levels;

    void Awake()
    {
        // Hide connectors
        var connectors = GetComponentsInChildren<LevelConnector>();
        foreach(var c in connectors){
            if (c.levelFrom.IsCompleted()) {
                c.gameObject.SetActive(true);
            } else {
                c.gameObject.SetActive(false);
            }
        }

        // Hide levels
        var levels = GetComponentsInChildren<LevelNode>();
        foreach(var l in levels){
            // CUSTOM nodes need every dependency completed, and staged nodes need just one; nodes
            // without dependencies always show.
            bool showNode = l.stage == LevelNode.Stage.CUSTOM
                            ? l.AllDependenciesAreCompleted()
                            : l.AnyDependencyIsCompleted();
            l.gameObject.SetActive(showNode);
        }

    }
}
