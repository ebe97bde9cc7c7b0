/*
 * Base MonoBehaviour with panel scale tweens: ShowPannel grows a transform to scale one with an
 * overshoot ease, and HidePannel shrinks it to zero, each over 0.2 seconds.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;

//为ui基类
//包含了一些ui动画
//ui的状态
public class UIBase : MonoBehaviour
{

    #region UI页面公共方法

    #region UI基本方法
    //UI页面显示和隐藏
    private void ShowPage()
    {
        gameObject.SetActive(true);
    }
    private void HidePage()
    {
        gameObject.SetActive(false);
    }

    #endregion


    public void ShowTurnPannel(Transform t,float duration)
    {
        t.gameObject.SetActive(true);
        ShowPannel(t);
        // After duration seconds the panel shrinks to zero but stays active.
        StartCoroutine(IEHidePannel(t,duration));
    }

    IEnumerator IEHidePannel(Transform t, float duration)
    {
        yield return new WaitForSeconds(duration);
        HidePannel(t);
    }
    #endregion

    #region UI动画方法
    private float showPannelTime = 0.2f;
    private float hidePannelTime = 0.2f;
    public void ShowPannel(Transform t)
    {
        t.DOScale(Vector2.one, showPannelTime).SetEase(Ease.OutBack);
    }
    public void HidePannel(Transform t)
    {
        t.DOScale(Vector2.zero, hidePannelTime).SetEase(Ease.InBack);
    }
    #endregion
}
