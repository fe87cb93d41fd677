/*
 * Loops a UI element's scale or anchored position back and forth with DOTween until stopped, then
 * puts back the stored base scale or start position. Each loop is kept in its own field, so a
 * second start call returns the running tween instead of stacking another one.
 */
using DG.Tweening;

using UnityEngine;

public class ButtonWave : MonoBehaviour
{
    protected Tweener waveTween;
    protected Tweener wavePositionTween;
    protected Vector2 returnPosition;
    [HideInInspector]
    public float scale = -1;

    private void Awake()
    {
        // A scale of zero or less means unset, so the base scale is taken from the x of the
        // current local scale.
        if (scale <= 0) scale = this.transform.localScale.x;
    }

    private void OnDestroy()
    {
        StopAll();
    }

    public void StopAll()
    {
        StopWaving();
        StopWavePosition();
        GetComponent<RectTransform>().DOKill(true);
    }

    public Tweener StartWaving(float waveTime = 0.5f, float scaleFactor = 0.9f)
    {
        if (waveTween != null)
        {
            Debug.LogWarning("Wave already running");
            return waveTween;
        }

        // Yoyo with -1 loops forever: with scale 1 and the default factor 0.9, the element eases
        // to 0.9 over 0.5 seconds and back again.
        return waveTween = GetComponent<RectTransform>().DOScale(scale * scaleFactor, waveTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopWaving()
    {
        if (waveTween == null) return;
        waveTween.Kill(true);
        waveTween = null;
        // The base scale is set here, whatever point the loop had reached when it was killed.
        GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
    }

    public Tweener WavePosition(Vector2 offset, float waveTime = 0.5f, float scaleFactor = 0.9f)
    {
        if (wavePositionTween != null)
        {
            Debug.LogWarning("Wave already running");
            return wavePositionTween;
        }
        // The start position is stored so that StopWavePosition can return the element to it.
        returnPosition = GetComponent<RectTransform>().anchoredPosition;
        return wavePositionTween = GetComponent<RectTransform>().DOAnchorPos(returnPosition + offset, waveTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopWavePosition()
    {
        if (wavePositionTween == null) return;
        wavePositionTween.Kill(true);
        wavePositionTween = null;
        GetComponent<RectTransform>().anchoredPosition = returnPosition;
    }
}
