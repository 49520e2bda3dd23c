/*
 * Shows or hides a panel through SetActive, starting a zoom or fade coroutine chosen by
 * animationType. Zoom scales the object in ten even steps spread over animationDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public enum AnimationType
{
    Zoom,
    Fade
}

public class UiAnimator : MonoBehaviour
{
    public AnimationType animationType;
    public float animationDuration;
    // This mehtod is used to do the animation when the object is activated or deactivated from the code
    public void SetActive (bool active)
    {
        if (active)
        {
            // Coroutines run only on an active object, so the object is activated before the
            // animation starts.
            gameObject.SetActive(true);
            switch (animationType)
            {
                case AnimationType.Zoom:
                    StartCoroutine(Zoom(false));
                    break;
                case AnimationType.Fade:
                    StartCoroutine(Fade(false));
                    break;
            }
        }
        else
        {
            gameObject.SetActive(true);
            switch (animationType)
            {
                case AnimationType.Zoom:
                    StartCoroutine(Zoom(true));
                    break;
                case AnimationType.Fade:
                    StartCoroutine(Fade(true));
                    break;
            }
            // The object stays active while the hide animation plays; the coroutine deactivates
            // it at the end.
            return;
        }
        gameObject.SetActive(active);
    }

    // These are the coroutines of the previous method
    IEnumerator Zoom (bool zoomOut)
    {
        // Each step waits animationDuration / 10, so 0.5 seconds gives 0.05 s per step. The scale
        // moves by 0.1 per step, from 0.1 up to 1 when zooming in, or from 0.9 down to 0 when
        // zooming out.
        if (zoomOut)
        {
            for (int i = 0; i < 10; i++)
            {
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, (i + 1) / 10f);
                yield return new WaitForSeconds(animationDuration / 10f);   
            }
            gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (i + 1) / 10f);
                yield return new WaitForSeconds(animationDuration / 10f);   
            }
        }
    }
    
    IEnumerator Fade (bool fadeOut)
    {
        // Steps the image's alpha the way Zoom steps the scale: from 0.1 up to 1 when fading in, or
        // from 0.9 down to 0 when fading out.
        Image image = GetComponent<Image>();
        for (int i = 0; i < 10; i++)
        {
            Color color = image.color;
            color.a = fadeOut ? Mathf.Lerp(1f, 0f, (i + 1) / 10f) : Mathf.Lerp(0f, 1f, (i + 1) / 10f);
            image.color = color;
            yield return new WaitForSeconds(animationDuration / 10f);
        }
        if (fadeOut)
        {
            gameObject.SetActive(false);
        }
    }
}
