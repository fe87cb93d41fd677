/*
 * Keeps per-difficulty level progress in a save slot. Once the save manager reports loaded, Load
 * fetches or creates the stored dictionary. It attaches one LevelDifficultyState per level
 * difficulty to the matching DifficultyParameters and raises onLoaded. Other code then changes
 * those shared state objects and calls Save to write the whole dictionary back.
 */
using System;
using UnityEngine;
using LorvaTor;
using System.Collections.Generic;
using LorvaTor.Injection;
using UnityEngine.Events;

namespace App
{
	[Serializable]
	public class LevelManagerState
	{
		[SerializeField]
		public Dictionary<string, LevelDifficultyState> difficultyStates = new Dictionary<string, LevelDifficultyState>();
	}

	public class LevelManager : MonoBehaviour
	{
		public const string STORAGE_KEY = "levels";

		public Level[] levels;

		[HideInInspector]
		public bool loaded = false;
		[ReadOnly]
		protected LevelManagerState state;
		[HideInInspector]
		public UnityEvent onLoaded = new UnityEvent();
		[HideInInspector, Inject(false)]
		private SaveManager saveManager;

		public Dictionary<string, LevelDifficultyState> difficultyStates{
			get {
				return state.difficultyStates;
			}
		}

		private void Start ()
		{
			Injector.Inject (this);
			saveManager.onSaveLoaded.AddListener (Load);
		}

		private void Load ()
		{
			state = saveManager.Get<LevelManagerState>(STORAGE_KEY);
			if (state == null)
			{
				state = new LevelManagerState ();
				Save ();
			}

			foreach (Level level in levels)
			{
				for (var i = 0; i < level.difficulties.Count; i++)
				{
					// The key is the level id plus the difficulty index; e.g. id "forest" at index
					// 2 gives "forest_2".
					var key = level.id + "_" + i;
					LevelDifficultyState diffState;
					state.difficultyStates.TryGetValue (key, out diffState);
					if (diffState == null)
					{
						diffState = new LevelDifficultyState ();
						// Removes first because a key stored with a null value still exists, and
						// Add throws on an existing key.
						state.difficultyStates.Remove (key);
						state.difficultyStates.Add (key, diffState);
					}
					level.difficulties [i].state = diffState;
				}
			}

			loaded = true;
			onLoaded.Invoke ();
		}

		public void Save ()
		{
			saveManager.Set<LevelManagerState> (STORAGE_KEY, state);
		}

		public void Clear() 
		{
			Debug.LogWarning ("Clearing LevelManagerState");
			state = null; 
			Save ();
			Load ();
		}

		/// <summary>
		/// until counts levels, not difficulties: count starts at 1 and the loop stops after the
		/// level where it reaches until. So until 2 covers the first two levels.
		/// </summary>
		public void UnlockAll (bool v = true, int until = 100)
		{
			var count = 1;
			for (var i = 0; i < levels.Length; i++)
			{
				var level = levels[i];
				foreach (var param in level.difficulties)
				{
					param.state.neverSeenBefore = !v;
					param.state.stars = v ? 3 : 0;
					param.state.pastStars = v ? 3 : 0;
				}
				if (count++ >= until) break;
			}

			Save ();
		}

		public void Reset()
		{
		}

		public int GetStarAmount ()
		{
			var amount = 0;
			foreach (Level level in levels)
			{
				foreach (var param in level.difficulties)
				{
					amount += param.stars;
				}
			}

			return amount;
		}
	}
}
