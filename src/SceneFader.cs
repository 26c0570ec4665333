/*
 * FadeToScene starts a coroutine that raises fadeImage's alpha from its current value toward 1
 * each frame by deltaTime, so the fade takes about fadeDuration seconds of game time before the
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Fades a full-screen image to opaque over fadeDuration, then loads the named scene.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public Image fadeImage;
    public float fadeDuration = 1f;

    public void FadeToScene(string sceneName)
    {
        StartCoroutine(FadeOut(sceneName));
    }

    IEnumerator FadeOut(string sceneName)
    {
        Color c = fadeImage.color;
        float startAlpha = c.a;
        for (float elapsed = 0f; elapsed < fadeDuration; elapsed += Time.deltaTime)
        {
            c.a = Mathf.Lerp(startAlpha, 1f, elapsed / fadeDuration);
            fadeImage.color = c;
            yield return null;
        }

        // The loop exits just below 1, so alpha is set to exactly 1 before loading.
        c.a = 1f;
        fadeImage.color = c;
        SceneManager.LoadScene(sceneName);
    }
}
