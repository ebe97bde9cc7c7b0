/*
 * Runs DOTween scale animations on a UI button from its enable, disable and pointer events. Only
 * an object named btn_start gets the looping idle pulse. Pointer down plays a click sound and
 * squashes the button, and pointer exit bounces it back to full size. Enable, disable and pointer
 * down all go through ClearAnimation to stop tweens that are still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimation : EventTrigger
{
    private Sequence seqIdle;
    private void OnEnable()
    {
        // Only the object named btn_start pulses; any other button stays still until it is
        // pressed.
        if (gameObject.name == "btn_start")
        {
            PlayIdleAnimation();
        }
    }

    private void OnDisable()
    {
        // Resetting the scale means a button disabled in the middle of a tween comes back at
        // normal size the next time it is enabled.
        transform.localScale = Vector2.one;
        ClearAnimation();
    }

    private void PlayIdleAnimation()
    {
        // Earlier tweens are killed first, so enabling the button again never stacks a second idle
        // loop.
        ClearAnimation();

        //放大缩小动画
        seqIdle = DOTween.Sequence();
        seqIdle.Append(transform.DOScale(new Vector2(1.1f, 1.1f), 1.0f).SetEase(Ease.OutSine));
        seqIdle.Append(transform.DOScale(new Vector2(1.0f, 1.0f), 1.0f).SetEase(Ease.InSine));
        // A loop count of -1 repeats forever; each cycle takes 1s to grow to 1.1 and 1s to shrink
        // back, 2s in total.
        seqIdle.SetLoops(-1, LoopType.Restart);
    }

    public override void OnPointerDown(PointerEventData data)
    {
        Singleton<Sound>.Instance.PlayEffect("click");
        // The idle pulse and tweens on this transform stop first, and the scale snaps to 1, so
        // every press starts from full size.
        ClearAnimation();
        transform.localScale = Vector2.one;
        Sequence sequence = DOTween.Sequence();
        // The button squashes to 0.85 in 0.1s, then eases to 0.9 in 0.08s and stays slightly
        // shrunk.
        sequence.Append(transform.DOScale(new Vector2(0.85f, 0.85f), 0.1f));
        sequence.Append(transform.DOScale(new Vector2(0.9f, 0.9f), 0.08f));

    }
    public override void OnPointerExit(PointerEventData data)
    {
        // The button overshoots to 1.1, dips to 0.95 and settles at 1, taking 0.2s in all; the
        // idle loop is not restarted here, because only OnEnable starts it.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(new Vector2(1.1f, 1.1f), 0.1f));
        sequence.Append(transform.DOScale(new Vector2(0.95f,0.95f), 0.06f));
        sequence.Append(transform.DOScale(new Vector2(1f, 1f), 0.04f));
    }

    public override void OnPointerClick(PointerEventData data)
    {

    }

    public void ClearAnimation()
    {
        // DOTween.Kill(transform) stops tweens whose target is this transform, and seqIdle is also
        // killed on its own.
        DOTween.Kill(transform);
        seqIdle.Kill();
    }
}
