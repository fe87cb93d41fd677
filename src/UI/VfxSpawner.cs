using System;
using LorvaTor;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Spawns one effect at a time into itself. The callback given with Spawn runs once the effect is
	/// gone: removed with Remove, or destroyed by itself.
	/// </summary>
	public class VfxSpawner : MonoBehaviour
	{
		[ReadOnly]
		public GameObject current;

		private Action onDisposed;
		private bool spawned;

		/// <summary>
		/// Replaces the current effect, if any, without calling its callback.
		/// </summary>
		public void Spawn(Vfx vfx, Action onDisposed = null)
		{
			if (current != null)
				Destroy(current);

			current = vfx.SpawnInto(transform);
			this.onDisposed = onDisposed;
			spawned = true;
		}

		public void Remove()
		{
			if (current != null)
				Destroy(current);

			Dispose();
		}

		void Update()
		{
			if (spawned && current == null)
				Dispose();
		}

		void Dispose()
		{
			current = null;
			spawned = false;

			Action callback = onDisposed;
			onDisposed = null;
			if (callback != null)
				callback();
		}
	}
}
