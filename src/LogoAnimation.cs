/*
 * Scales the logo up from zero with an elastic ease after startDelay. 0.6 s past the delay, it
 * starts a one-off move plus endless yoyo scale and rotation loops. Complete jumps to the end
 * state, starting the bounce first if the callback has not run yet.
 */
using DG.Tweening;
using UnityEngine;
using UI;

public class LogoAnimation : MonoBehaviour {

	public float startDelay = 0.0f;
	private Sequence sequence;
	private Tweener translation;

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3 (0, 0);
		sequence = DOTween.Sequence ();
		sequence.Append(
			transform.DOScale(1.0f, 1.5f).SetEase(Ease.OutElastic).SetDelay(startDelay)
		);
		sequence.InsertCallback (startDelay + 0.6f, () => { StartBounce(); });
	}

	public void StartBounce(){
		translation = Animations.move.MoveTo (transform as RectTransform, new Vector2 (-54.0f, -135.0f), 2.0f, Ease.InOutQuad);
		transform.DOScale (1.15f, 2.0f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo).SetDelay (0.5f);
		transform.DOLocalRotate (new Vector3(0, 0, 2.5f), 0.75f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
	}

	public void Complete()
	{
		sequence.Complete ();
		if(translation == null)
			StartBounce ();
		// translation is only assigned by StartBounce, which the check above guarantees has run.
		translation.Complete ();
	}
}
