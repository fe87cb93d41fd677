using UnityEngine;
using UnityEngine.Events;

namespace App
{
	/// <summary>
	/// Registers gathered events from the animator, so we can use a unity event to perform a custom callback.
	/// </summary>
	public class TowerAnimatorEventHandler : MonoBehaviour
	{
		public UnityEvent onShoot = new UnityEvent();

		private void Shoot() {
			onShoot.Invoke ();
		}
	}
}
