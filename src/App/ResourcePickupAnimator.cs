/*
 * Makes the object bob between its local height and a local y of 1 and spin about up, both
 * forever. The tweens are killed on destroy so they stop driving the transform.
 */
using UnityEngine;
using DG.Tweening;

namespace App
{
	public class ResourcePickupAnimator : MonoBehaviour
	{
		private Tweener tweenMove;
		private Tweener tweenRotate;
		
		private void Start()
		{
			tweenMove = transform.DOLocalMoveY(1, 1.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			tweenRotate = transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 1.5f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart);
		}
		
		private void OnDestroy()
		{
			tweenMove.Kill();
			tweenRotate.Kill();
		}
	}
}
