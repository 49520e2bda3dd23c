/*
 * Fades the scene in from black when it loads, and on request fades back to black and then loads
 * the "Tutorial" scene. Both directions use one coroutine that changes the overlay's alpha by 0.01
 * every 0.01 seconds, so each fade takes about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Beginning : MonoBehaviour
{
    [SerializeField]
    private Image fadeImage;

    private void Awake()
    {
        // The overlay starts fully opaque, so the first frame is black before the fade-in
        // coroutine takes over.
        fadeImage.color = new Color(0, 0, 0, 1);
        StartCoroutine(Fade());
    }

    public void Tutorial()
    {
        StartCoroutine(Fade(false));
    }

    IEnumerator Fade(bool fadeIn = true)
    {
        if (fadeIn)
        {
            fadeImage.color = new Color(0, 0, 0, 0);
            for (int alpha = 99; alpha > 0; --alpha)
            {
                fadeImage.color = new Color(0, 0, 0, alpha / 100f);
                yield return new WaitForSeconds(.01f);
            }
            // After fading in, the overlay is switched off; the fade-out branch switches it back
            // on before using it.
            fadeImage.gameObject.SetActive(false);
        }
        else
        {
            fadeImage.gameObject.SetActive(true);
            fadeImage.color = new Color(0, 0, 0, 0);
            for (int alpha = 0; alpha < 100; ++alpha)
            {
                fadeImage.color = new Color(0, 0, 0, alpha / 100f);
                yield return new WaitForSeconds(.01f);
            }
            // The scene load starts only after the last step, at alpha 0.99.
            SceneManager.LoadSceneAsync("Tutorial");
        }
    }
}
