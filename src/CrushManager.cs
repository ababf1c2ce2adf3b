/*
 * Plays the crushed sound and kills the player when a trigger touches an object tagged
 * CapableOfCrushing.
 */
using UnityEngine;

public class CrushManager : MonoBehaviour
{
    private void OnTriggerEnter(UnityEngine.Collider hit)
    {
        if (hit.gameObject.CompareTag("CapableOfCrushing"))
        {
            AudioManager.instance.PlaySound("crushed");
            DeathManager.instance.TriggerDeath(true);
        }
    }
}
