/*
 * A clickable level star that loads its scene and reads its completion from a saved flag. Hovering
 * starts a scale-up coroutine and shows this star's label while hiding its siblings' labels.
 * Leaving stops the coroutines and restores scale and rotation.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LevelNodeStar : LevelNode
{
    public TextMeshProUGUI text;
    RectTransform image;
    public float rotationSpeed;
    public float angleRange;
    public float scaleUpFactor;
    public float scaleUpTime;

    void Awake()
    {
        image = transform.Find("Image").GetComponent<RectTransform>();
    }

    void Start()
    {
        text.gameObject.SetActive(false);
    }

    public void GoToLevel()
    {
        MySceneManager.LoadFreshScene(buildIndex);
    }

    public override bool IsCompleted()
    {
        // Only a stored 1 counts, so a missing key reads as incomplete. ResetLevelProgress deletes
        // this same key.
        return PlayerPrefs.GetInt("MySceneManager" + buildIndex, 0) == 1;
    }

    IEnumerator Shake()
    {
        while (true)
        {
            // PingPong runs from 0 to angleRange, so subtracting half centres the swing: with
            // angleRange 30 the angle moves between -15 and 15.
            var angle = Mathf.PingPong(Time.time * rotationSpeed, angleRange) - angleRange / 2;
            image.localEulerAngles = Vector3.forward * angle;
            yield return null;
        }
    }

    IEnumerator ScaleUp()
    {
        float elapsed = 0;
        var initialScale = image.localScale;
        while (elapsed < scaleUpTime)
        {
            image.localScale = Vector3.Lerp(Vector3.one, Vector3.one * scaleUpFactor, elapsed / scaleUpTime);
            // Unscaled time keeps the growth running when the time scale is zero.
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    public void OnMouseEnter() {
        StartCoroutine(ScaleUp());

        // The result includes this star too, so its own label is hidden here and shown again
        // below.
        var brothers = transform.parent.GetComponentsInChildren<LevelNodeStar>();
        foreach(var b in brothers)
        {
            b.text.gameObject.SetActive(false);
        }
        text.gameObject.SetActive(true);
    }

    public void OnMouseExit()
    {
        StopAllCoroutines();
        image.localScale = Vector3.one;
        image.rotation = Quaternion.Euler(0,0,0);
    }
}
