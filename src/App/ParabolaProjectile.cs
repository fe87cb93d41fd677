/*
 * Flies the projectile in an arc with DOTween. X and Z move linearly for time = distance *
 * timePerDistance + baseTime. Y rises by height over (1 - fallPart) of that time, then falls to
 * the destination over the rest, and the projectile explodes on landing. Example: a distance of 10
 * gives 1.1s, with a 0.44s rise and a 0.66s fall.
 */
using UnityEngine;
using DG.Tweening;

namespace App
{
	public class ParabolaProjectile : Projectile
	{
		public float height = 5f;
		public float fallPart = 0.6f;
		public float baseTime = 0.6f;
		public float timePerDistance = 0.05f;
		
		private Vector3 previousPosition;
		private float fallTime;
		
		protected override void Launch()
		{
			base.Launch();
			
			previousPosition = transform.position;
			// The 0.1 drop keeps the first LookRotation vector from being zero.
			previousPosition.y -= 0.1f;

			Animate();
		}

		private void LateUpdate()
		{
			if (moving)
			{
				transform.rotation = Quaternion.LookRotation(previousPosition - transform.position) * Quaternion.Euler(-90, 0, 0);
				previousPosition = transform.position;
			}
		}
		
		public void Animate()
		{
			float dist = Vector3.Distance(destination, previousPosition);
			float time = dist * timePerDistance + baseTime;
			
			// The tweens use the destination read at this call, even though the base Update keeps
			// updating it.
			transform.DOMoveX(destination.x, time).SetEase(Ease.Linear);
			transform.DOMoveZ(destination.z, time).SetEase(Ease.Linear);
			
			fallTime = time * fallPart;
			
			transform
				.DOMoveY(transform.position.y + height, time * (1 - fallPart)).SetEase(Ease.OutCubic)
				.OnComplete(FallDown);
		}
		
		protected void FallDown()
		{
			transform.DOMoveY(destination.y, fallTime).SetEase(Ease.InSine).OnComplete(OnFallComplete);
		}
		
		protected void OnFallComplete()
		{
			Explode();
		}
	}
}
