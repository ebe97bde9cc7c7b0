/*
 * Coin display for the global UI. It reads the saved count on Init, then mirrors DataManager.Coin
 * on later updates. It also spawns a short-lived "+value" label over a world position, converted
 * into canvas coordinates.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
public class GlobalPage :  MonoBehaviour
{
    public TMP_Text coin;
    public Transform coinImage;

    public void Init()
    {
        // The first value shown comes from Saver. Later updates read DataManager.Coin.
        coin.text = Saver.GetCoin().ToString();
        coinImage = transform.Find("Coin/image");
    }

    public void UpdateCoin()
    {
        coin.text = DataManager.Coin.ToString();
    }

    public void UpdateCoin(int amount)
    {

        // Changes the shared coin total, then redraws and plays the coin effect near the "Coin"
        // child. The effect is offset 40 on x and 10 on z in this page's local space.
        DataManager.Coin += amount;

        coin.text = DataManager.Coin.ToString();

        VFXManager.Instance.PlayUIVFX("ui_coin", transform.Find("Coin"), transform, 40,0, 10);

    }
    public void ShowFloatingCoin(Vector3 position, Canvas c, int value)
    {


        var csSizeData = c.GetComponent<RectTransform>();
        var viewPortPoint = Camera.main.WorldToViewportPoint(position);
        // Viewport coordinates run 0 to 1, so scaling them by the canvas size and subtracting half
        // of it gives a center-relative offset. For example, on a 1080x1920 canvas, viewport (0.5,
        // 0.75) maps to (0, 480).
        Vector2 anchoredPosition = new Vector2(
            viewPortPoint.x * csSizeData.sizeDelta.x - csSizeData.sizeDelta.x * 0.5f,
            viewPortPoint.y * csSizeData.sizeDelta.y - csSizeData.sizeDelta.y * 0.5f);

        var go = Instantiate(Resources.Load(Consts.Path_Prefab + "FloatingNum")) as GameObject;
        go.transform.SetParent(transform);
        var rt = go.transform.GetComponent<RectTransform>();
        rt.anchoredPosition = anchoredPosition;
        go.transform.localScale = Vector2.zero;
        // The label rises 50 units over 1 s. Meanwhile the sequence scales it up for 0.5 s and
        // then fades it for 0.5 s, so both finish when Destroy fires at 1 s.
        rt.DOAnchorPosY(rt.anchoredPosition.y + 50, 1f);

        var s = DOTween.Sequence();
        s.Append(go.transform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack));
        s.Append(go.GetComponent<TMP_Text>().DOFade(0, 0.5f));


        go.GetComponent<TMP_Text>().text = "+" +  value.ToString();

        Destroy(go, 1f);


    }

}
