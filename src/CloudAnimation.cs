/*
 * Moves a UI cloud image toward a random local position while fading its alpha to zero over a
 * random duration. When the move completes, it puts the cloud back at its start position, restores
 * its alpha and starts a new random cycle, so the animation loops without end. The first cycle can
 * begin partway through.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CloudAnimation : MonoBehaviour {

	public float speed = 1;
	//indique les maximums en bas et en haut d'où peuvent bruger les clouds
	public Vector2 targetTreshold = new Vector2 (550, 200);
	public Vector2 durationTreshold = new Vector2 (10, 15);

	[Range(0f, 1f)]
	public float startTweenAtPercent;
	public Image image;

	private bool startedOnce;
	private Vector3 initPos;
	private float initAlpha;
	private Tweener alphaTween;

	void Start () {
		initPos = transform.position;
		initAlpha = GetComponent<Image> ().color.a;

		StartAnim ();
	}

	void checkLimit()
	{
		RectTransform rect = transform as RectTransform;
		RectTransform parent = rect.root as RectTransform;

		if (rect.position.x +  rect.sizeDelta.x * 0.5f <= 0) {
			transform.position =  new Vector2(parent.sizeDelta.x + rect.sizeDelta.x, transform.position.y);
		}

	}

	void StartAnim()
	{
		// X is drawn symmetrically and Y from 50 up to targetTreshold.y. With the default (550,
		// 200), X falls in [-550, 550] and Y in [50, 200].
		float targetX = Random.Range (targetTreshold.x * -1.0f, targetTreshold.x);
		float targetY = Random.Range (50, targetTreshold.y);
		float duration = Random.Range (durationTreshold.x, durationTreshold.y) ;
		Tweener translation = transform.DOLocalMove (new Vector3(targetX, targetY), duration)
			.SetEase(Ease.OutQuad).OnComplete(RestartAnim);
		
		alphaTween = DOTween.ToAlpha (()=> image.color, (x)=> image.color = x, 0f, duration)
			.SetEase(Ease.InQuad);

		// startedOnce limits the skip-ahead to the first cycle. With duration 12 and
		// startTweenAtPercent 0.25, both tweens jump to 3 seconds.
		if(startTweenAtPercent > 0f && !startedOnce)
		{
			startedOnce = true;
			translation.Goto (duration * startTweenAtPercent);
			alphaTween.Goto (duration * startTweenAtPercent);
		}
	}

	void RestartAnim()
	{
		// The previous fade is killed before alpha is reset, so it no longer writes to the color.
		if (alphaTween != null)
			alphaTween.Kill ();
		transform.position = new Vector3 (initPos.x, initPos.y);
		Color newColor = image.color;
		newColor.a = initAlpha;
		image.color = newColor;
		StartAnim ();
	}
}
