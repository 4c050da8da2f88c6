/*
 * Fades a full-screen Image in and out over unscaled time. Start clears it from opaque after a
 * short delay. StartFadeIn makes it opaque again, then stops the music and loads nextSceneType
 * through GameManager.gm. Both run the Fade coroutine, which keeps continueButton disabled until
 * the fade ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundFader : MonoBehaviour
{
    private Image FadeImage;
    public Color GameStartFadeColor = Color.black;
    public Color StandardFadeColor = Color.white;
    public Color GameOverFadeColor = Color.black;
    private float FadeDuration = 1.0f;
    private float FadeInDelay = 0.2f;
    
    public Button continueButton;
    public SceneType nextSceneType;

    private void Start()
    {
        FadeImage = GetComponent<Image>();
        StartCoroutine(Fade(GameOverFadeColor, 1.0f, 0.0f, FadeDuration, FadeInDelay, false));
    }

    void Update()
    {
    }

    IEnumerator Fade(Color color, float startAlpha, float targetAlpha, float duration, float delay, bool nextLevel)
    {
        var imageColor = color;
        imageColor.a = startAlpha;
        FadeImage.color = imageColor;

        continueButton.interactable = false;

        var t = 0.0f;
        var newAlpha = startAlpha;
        yield return new WaitForSecondsRealtime(delay);

        while (t < 1.0f)
        {
            // Dividing by duration makes t reach 1 after duration real seconds, even while
            // Time.timeScale is 0. At 60 frames per second and duration 1, t grows by about 0.017
            // each frame.
            t += Time.unscaledDeltaTime / duration;
            newAlpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            imageColor.a = newAlpha;
            FadeImage.color = imageColor;
            yield return null;
        }

        imageColor.a = targetAlpha;
        FadeImage.color = imageColor;

        continueButton.interactable = true;

        if (nextLevel)
        {
            AkSoundEngine.PostEvent("Stop_Music",gameObject);
            GameManager.gm.LoadLevel(nextSceneType);
        }
    }

    public void StartFadeIn()
    {
        StartCoroutine(Fade(GameOverFadeColor, 0.0f, 1.0f, FadeDuration, 0.0f, true));
    }
}
