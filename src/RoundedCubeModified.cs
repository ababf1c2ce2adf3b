/*
 * Marks the body that carries a device's collider. Device finds it among its children and compares
 * its instance id with the one the selection ray hits.
 */
using UnityEngine;

public class RoundedCubeModified : MonoBehaviour
{
}
