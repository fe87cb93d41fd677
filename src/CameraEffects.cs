/*
 * Fades a blur image effect on the camera in and out with DOTween. Blur restarts the blur size
 * from 0 and grows it to 5. Unblur shrinks it to 0 and then disables the effect. Any running blur
 * tween is killed first, so only the latest call takes effect.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class CameraEffects : MonoBehaviour {

	public Camera target=null;

	BlurOptimized blur;
	Tweener blurTween;

	void Start () {
		if (target == null) {
			target = Camera.main;
		}
		if (target == null) {
			target = GetComponent <Camera> ();
		}
		blur = target.GetComponent <BlurOptimized> ();
	}

	public void Blur(float time = 2.5f) {
		if (blur == null) {
			return;
		}
		if (blurTween!=null) {
			blurTween.Kill();
		}
		blur.blurSize = 0;
		// SetUpdate(true) makes the tween ignore timeScale, so the blur also animates while the
		// game is paused.
		blurTween = DOTween.To (()=>blur.blurSize,x=>blur.blurSize=x,5f,time)
			.SetEase (Ease.OutQuint)
				.SetUpdate (true);

		blur.enabled = true;
	}

	public void Unblur(float time = 0.1f) {

		if (blur == null) {
			return;
		}
		if (blurTween!=null) {
			blurTween.Kill();
		}
		blurTween = DOTween.To (()=>blur.blurSize,x=>blur.blurSize=x,0,time)
			.SetEase (Ease.OutQuint)
				.SetUpdate (true)
				.OnComplete (removeBlur);
	}

	protected virtual void removeBlur() {
		blur.enabled = false;
	}
}
