/*
 * Applies the selected language once, at Init. English only fills three runtime strings and hides
 * one object. Any other value swaps the font and logo, hides the policy object and sets the
 * Chinese texts on the linked labels.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public enum Language { EN, CH }
public class Localization : Singleton<Localization>
{
    public TMP_FontAsset CH;
    public Sprite logoCH;
    public Language language = Language.EN;
    [HideInInspector]
    public string LUnlockNeed;
    [HideInInspector]
    public string Llevel;
    [HideInInspector]
    public string LGet;
    public TextMeshProUGUI levelComplete;
    public TextMeshProUGUI setting;
    public TextMeshProUGUI garden;
    public TextMeshProUGUI claim;
    public TextMeshProUGUI claimBonus;
    public TextMeshProUGUI unlock;
    public TextMeshProUGUI level;
    public Image logo;
    public GameObject policy;
    public GameObject guonei;


    public void Init()
    {
        if (language == Language.EN)
        {
            Llevel = "LEVEL";
            LUnlockNeed = "NEED";
            LGet = "UPGRADE";
            // Only the English branch touches guonei, and only the other branch hides policy.
            guonei.SetActive(false);

        }
        else
        {
            // The level label gets the Chinese font but keeps its existing text.
            level.font = CH;
            logo.sprite = logoCH;
            policy.gameObject.SetActive(false);

            Llevel = "关卡";
            LUnlockNeed = "还需要";
            LGet = "解锁";

            levelComplete.text = "完成关卡";
            levelComplete.font = CH;

            setting.text = "设置";
            setting.font = CH;

            garden.text = "花园";
            garden.font = CH;

            claim.text = "获取";
            claim.font = CH;

            claimBonus.text = "获取";
            claimBonus.font = CH;

            unlock.text = "解锁";
            unlock.font = CH;
        }
    }
}
