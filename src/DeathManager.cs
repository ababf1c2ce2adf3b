/*
 * Keeps the player's battery, from 0 to 1, as health. It drains while the ground under the player
 * is dark and refills in light, and an empty battery kills the player. TriggerDeath raises the
 * slow death (fade to black) or the quick one (reload at once).
 */
using System;
using UnityEngine;

public class DeathManager : MonoBehaviour
{
    public static event Action OnPlayerDeathSlow = delegate { };
    public static event Action OnPlayerDeathQuick = delegate { };

    public static DeathManager instance;

    public static float healthBarelyAlive = 0.2f;
    public static float heightLoadSceneTrigger = -50f;

    public float health = 1;
    public bool isShadowed;
    public bool isDead;
    public bool cheatMode = false;

    /// <summary>
    /// Seconds for a full battery to drain in shadow, and for an empty one to refill in light.
    /// The ground counts as dark while the largest of its r, g and b is below darkThreshold.
    /// </summary>
    public float durationDrain = 3f;
    public float durationRefill = 4f;
    public float darkThreshold = 0.1f;

    public const float jumpCost = 0.5f;

    private ColorCheck cc;

    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of DeathManager. Destroyed last created instance.");
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        cc = GetComponent<ColorCheck>();
    }

    public bool JumpAllowed()
    {
        return health >= jumpCost;
    }

    /// <summary>
    /// Called every frame by PlayerMovement, right after the ground colour is measured.
    /// </summary>
    public void UpdateHealth()
    {
        if (isDead || MySceneManager.IsPaused())
            return;

        Color groundColor = cc.GetGroundColor();
        isShadowed = Mathf.Max(groundColor.r, Mathf.Max(groundColor.g, groundColor.b)) < darkThreshold;

        float deltaTime = MySceneManager.GetUnscaledAndSlowedDeltaTime();
        if (isShadowed)
        {
            health = Mathf.Max(0, health - deltaTime / durationDrain);
            if (health <= 0)
                TriggerDeath(true);
        }
        else
        {
            health = Mathf.Min(1, health + deltaTime / durationRefill);
        }
    }

    public void TriggerDeath(bool slow)
    {
        isDead = true;
        if (slow)
            OnPlayerDeathSlow();
        else
            OnPlayerDeathQuick();
    }
}
