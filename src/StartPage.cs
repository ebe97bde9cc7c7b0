/*
 * Start screen that keeps the bg image's texture scrolling sideways every frame and fades out
 * through its canvas group when hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class StartPage : BaseUI
{
    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }

    private float scrollSpeed = -1.0f;
    private Image rend;

    private void Start()
    {
        rend = transform.Find("bg").GetComponent<Image>();
        
    }

    void Update()
    {
        // Offset grows without bound with elapsed time; at speed -1, two seconds gives offset -2.
        float offset = Time.time * scrollSpeed ;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
