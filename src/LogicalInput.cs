/*
 * Contract for controls that feed a logical output: register with the output, resync from its
 * value, and act when used.
 */
using UnityEngine;

public abstract class LogicalInput : MonoBehaviour
{
    public abstract void AddToOutput();
    public abstract void FollowOutput();
    public abstract void Activate();
}
