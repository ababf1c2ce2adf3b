/*
 * Switches a child light on at full intensity while the player is grounded in shadow with health
 * above DeathManager.healthBarelyAlive, and off otherwise. The fades are instant: FadeIn sets the
 * stored intensity, and FadeOut zeroes it and settles the state to OFF.
 */
using UnityEngine;

public class PlayerLight : MonoBehaviour
{

    public static PlayerLight instance;
    
    public enum State
    {
        FADE_IN,
        ON,
        FADE_OUT,
        OFF
    }

    private State currentState;

    private Light myLight;
    
    
    private ColorCheckPlayer cc;

    private float maxIntensity;
    
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of PlayerLight. Destroyed last created instance.");
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        myLight = transform.Find("ColorCheckRig/Light").GetComponent<Light>();
        cc = GetComponent<ColorCheckPlayer>();
    }

    void Start()
    {
        // The light's scene intensity is kept as the on value before the light starts dark.
        maxIntensity = myLight.intensity;
        myLight.intensity = 0;
        currentState = State.OFF;
    }

    void Update()
    {
        bool cond = DeathManager.instance.isShadowed && GroundCheck.instance.isGrounded; 
        // Health only gates switching on. A lit light stays on while health drops, as long as the
        // player stays grounded in shadow.
        if((currentState == State.ON || currentState == State.FADE_IN) && !cond)
            FadeOut();
        if ((currentState == State.OFF || currentState == State.FADE_OUT) && cond &&
            DeathManager.instance.health > DeathManager.healthBarelyAlive)
        {
            AudioManager.instance.PlaySound("flashlight");
            FadeIn();
        }
    }

    public void FadeIn()
    {
        currentState = State.FADE_IN;
        myLight.intensity = maxIntensity;
    } 
     
    public void FadeOut()
    {
        currentState = State.FADE_OUT; 
        myLight.intensity = 0;
        currentState = State.OFF;
    }
}
