/*
 * In-game page that fades itself in and out. It runs a pause panel whose fades use unscaled time,
 * and a sound toggle that updates the button sprites, both volumes and the saved sound state
 * together.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.U2D;
using UnityEngine.UI;
using TMPro;

public class InGamePage : BaseUI
{
    public void Show()
    {

        FadeInCanvasGroup(0.3f);
    }

    public void Hide()
    {

        FadeOutCanvasGroup(0.3f);
    }

    /// <summary>
    /// The effect volume is set to the opposite of the saved state, so that the following OnSound
    /// call flips it back. That call also syncs the button sprites and rewrites the saved state. A
    /// saved true therefore ends with sound on.
    /// </summary>
    void Start()
    {
        if (Saver.GetSoundState())
        {
            Sound.Instance.EffectVolume = 0;
          
        }
        else
        {
            Sound.Instance.EffectVolume = 1;
         

        }
        //开局逻辑
        OnSound(transform.Find("PanelPause/Mainboard/btn_sound"));
       

        // The page starts hidden until Show is called.
        gameObject.SetActive(false);


    }

    public  void Restart()
    {
        var pausePanel = transform.Find("PanelPause");
        FadeOutCanvasGroup(pausePanel,0.3f);
        Game.Instance.RestartGame();
        Hide();
    }

    /// <summary>
    /// Toggles based on the current effect volume. Exactly 1 turns sound off; any other value turns
    /// it on. Background volume follows, and the new state is saved.
    /// </summary>
    public void OnSound(Transform t)
    {
        var ac = Resources.Load<SpriteAtlas>(Consts.Path_Atlas + "BaseUI");

        if (Sound.Instance.EffectVolume == 1)
        {
            t.GetComponent<Image>().sprite= ac.GetSprite("button_grey");
            t.Find("image").GetComponent<Image>().sprite = ac.GetSprite("sound_off");
            Sound.Instance.EffectVolume = 0;
            Sound.Instance.BgVolume = 0;
            Saver.SaveSoundState(false);
        }
        else
        {
            t.GetComponent<Image>().sprite = ac.GetSprite("button_blue");
            t.Find("image").GetComponent<Image>().sprite = ac.GetSprite("sound_on");
            Sound.Instance.EffectVolume = 1;
            Sound.Instance.BgVolume = 1;

            Saver.SaveSoundState(true);
        }
    }

    public void PauseGame()
    {
        // Background music drops to 0.4 while paused, unless sound is muted (volume 0).
        if (Sound.Instance.BgVolume != 0)
        {
            Sound.Instance.BgVolume = 0.4f;
        }
        var pausePanel = transform.Find("PanelPause");
        Game.Instance.PauseGame();
        FadeInCanvasGroup(pausePanel,0.3f);
    }

    public void ResumeGame()
    {
        // Restores full background volume only if it was not muted.
        if (Sound.Instance.BgVolume != 0)
        {
            Sound.Instance.BgVolume = 1;
        }
        var pausePanel = transform.Find("PanelPause");
        Game.Instance.ResumeGame();
        FadeOutCanvasGroup(pausePanel, 0.3f);
    }
}
