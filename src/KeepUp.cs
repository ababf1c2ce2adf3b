/*
 * Adds a component whose Start and Update are empty, so it has no behaviour.
 */
using UnityEngine;

public class KeepUp : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
