/*
 * Moves the projectile straight toward its destination each frame after the base Update runs, and
 * explodes once within 0.1 units of it.
 */
using UnityEngine;
using LorvaTor.Injection;

namespace App
{
	public class AimingProjectile : Projectile
	{		
		protected new void Update()
		{
			base.Update();
			
			if (moving)
			{
				transform.position = Vector3.MoveTowards(transform.position, destination, Time.deltaTime * speed);

				if ((destination - transform.position).magnitude <= 0.1f)
					Explode();
			}
		}
	}
}
