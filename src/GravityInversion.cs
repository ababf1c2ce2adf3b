/*
 * Turns the player about its local z axis to 180 or 0 degrees whenever PlayerMovement raises
 * OnGravityInversion. Ground checks are re-enabled and the new gravity state is recorded only
 * after the turn is complete. A new switch stops the running turn and starts from the current
 * angle.
 */
using System.Collections;

using JSAM;

using UnityEngine;

public class GravityInversion : MonoBehaviour
{
    public static GravityInversion instance;
    
    private void Start()
    {
        SubscribeToEvents();
    }

    public void GravitySwitch(bool inverted)
    {
        StopAllCoroutines();
        if(inverted)
        {
            StartCoroutine(RotateToGravityInverted());
        }
        else
        {
            StartCoroutine(RotateToGravityStandard());
        }

    }

    private IEnumerator RotateToGravityStandard()
    {
        yield return Rotate(0);
        GroundCheck.instance.EnableGroundCheck();
        PlayerMovement.instance.currentGravityState = PlayerMovement.GravityState.STANDARD; 
    }

    private IEnumerator RotateToGravityInverted()
    {
        yield return Rotate(180);
        GroundCheck.instance.EnableGroundCheck();
        PlayerMovement.instance.currentGravityState = PlayerMovement.GravityState.INVERTED; 
    }

    private IEnumerator Rotate(float targetAngle)
    {
        float currentAngle = Utilities.NormalizeAngle(transform.localEulerAngles.z);

        float angularSpeed = 180;
        // The sign of the difference sets the direction. At 180 degrees per second, a flip from 0
        // to 180 takes about one second of unscaled time, and the angle is held while paused or
        // slowed.
        float sign = Mathf.Sign(targetAngle - currentAngle);

        float angle = currentAngle;
        while(sign * angle < sign * targetAngle)
        {
            if (MySceneManager.IsPausedOrSlowed())
            {
                yield return null;
                continue;
            }
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, angle);
            yield return null;
            angle += sign * angularSpeed * Time.unscaledDeltaTime;
        }

        // Lands on the target exactly, since the last step overshoots or falls short.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, targetAngle);
    }
    
    private void SubscribeToEvents()
    {
        PlayerMovement.OnGravityInversion += GravitySwitch;
    }

    private void UnsubscribeFromEvents()
    {
        PlayerMovement.OnGravityInversion -= GravitySwitch;
    }
    
    
    private void OnDestroy()
    {
        UnsubscribeFromEvents();
    }
}
