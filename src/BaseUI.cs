/*
 * Shared fade helpers for UI pages, built on DOTween. They activate an object before fading its
 * CanvasGroup in, and deactivate it only once the fade out completes. The Transform overloads run
 * on unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class BaseUI : MonoBehaviour
{
    /// <summary>
    /// Starts from alpha 0 so the fade always runs the full range, even if the group was left
    /// partly visible. The tween uses scaled time.
    /// </summary>
    public void FadeInCanvasGroup(float duration = 0.3f)
    {
        gameObject.SetActive(true);
        var c = GetComponent<CanvasGroup>();
        c.alpha = 0;
        c.DOFade(1, duration);

    }

    public void FadeOutCanvasGroup(float duration = 0.3f)
    {
        // Deactivation waits for OnComplete so the fade stays visible. An object with no
        // CanvasGroup throws here.
        GetComponent<CanvasGroup>().DOFade(0, duration).OnComplete(() => { 
            gameObject.SetActive(false); 
        });

    }

    public void FadeInCanvasGroup(Transform t, float duration = 0.3f)
    {
        t.gameObject.SetActive(true);
        var c = t.GetComponent<CanvasGroup>();
        c.alpha = 0;
        // SetUpdate(true) runs the tween on unscaled time, so the fade still plays when the time
        // scale is zero.
        c.DOFade(1, duration).SetUpdate(true);
    }

    public void FadeOutCanvasGroup(Transform t, float duration = 0.3f)
    {
        t.GetComponent<CanvasGroup>().DOFade(0, duration).SetUpdate(true).OnComplete(() =>
        {
            t.gameObject.SetActive(false); 
        });
    }

    public void OpenPolicyPage()
    {
        // Hands the policy address to the platform's URL handler.
        Application.OpenURL("https://privacy.example/policy");
    }
}
