/*
 * Spins either this object or each of its children in an endless, linear full turn around the z
 * axis. Children start at evenly staggered points of the loop so their rotations stay spread out.
 */
using DG.Tweening;
using UnityEngine;

public class RaysAnimation : MonoBehaviour
{
    public bool rotateChildren;
    public float duration = 3f;
    public bool goesLeft = true;

	void Start()
	{
		// goesLeft adds 360 degrees, and false subtracts them, which reverses the spin.
		var dir = goesLeft ? 1 : -1;

		//Let children animate separated
		if (rotateChildren)
		{
			var count = 0;
			var childCount = transform.childCount;

			foreach (Transform child in transform)
			{

				var tween = Animate(child, dir);
				// Jumps each child ahead by an equal share of the loop. With duration 3 and three
				// children, they start at 0, 1 and 2 seconds.
				tween.Goto((duration / childCount ) * count, true);

				count++;
			}
		}
		//Animate the transform
		else
		{
			Animate(transform, dir);
		}
	}

	Tweener Animate(Transform target, int direction)
	{
		// The target is the current world z angle plus a whole turn. FastBeyond360 allows the full
		// 360 degrees, and SetUpdate(true) keeps the spin running whatever the time scale is.
		return target.DOLocalRotate(new Vector3(0f, 0f, target.rotation.eulerAngles.z + (360 * direction)), duration, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);
	}
}
