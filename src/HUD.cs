/*
 * Health readout with a fill bar. It also spawns floating damage numbers that pop in, rise and
 * then destroy themselves.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    public Text health;
    public Image fill;

    public void Init()
    {

    }
    public void UpdateHealth(int currentHP, int maxHP)
    {
        health.text = currentHP.ToString();
        // The cast makes this a float division, so 30 of 100 gives 0.3. With maxHP 0 the result is
        // infinity or NaN.
        fill.fillAmount = (float)currentHP / maxHP;
    }

    public void FloatingNumber(int damageAmount)
    {
        GameObject hud_damageNum = Instantiate(Resources.Load("UI/hud_damage", typeof(GameObject))) as GameObject;
        hud_damageNum.GetComponent<Text>().text = damageAmount.ToString();
        hud_damageNum.transform.SetParent(transform);
        // Each number starts at this HUD's local origin, rises to y = 2 over 0.5 s, and is
        // destroyed when that move completes.
        hud_damageNum.transform.localPosition = Vector2.zero;
        hud_damageNum.transform.DOLocalMoveY(2f, 0.5f).SetEase(Ease.OutSine).OnComplete(()=> { EndFloatingText(hud_damageNum); });
        // From() makes the scale tween go from zero up to the prefab's own scale.
        hud_damageNum.transform.DOScale(Vector2.zero, 0.3f).From().SetEase(Ease.OutBack);
    }
    void EndFloatingText(GameObject go)
    {
        Destroy(go);
    }


}
