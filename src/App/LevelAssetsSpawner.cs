/*
 * Spawns the level asset prefab under this object after a random delay between minSpawnDelay and
 * maxSpawnDelay. Spawnpoints are drawn like cards from a shuffled deck, so each one is used once
 * per pass before the list is reshuffled.
 */
using System;
using UnityEngine;
using LorvaTor;

namespace App
{
	public class LevelAssetsSpawner : MonoBehaviour
	{
		public GameObject levelAssetPrefab;
		public float minSpawnDelay = 5.0f;
		public float maxSpawnDelay = 10.0f;
		public Transform[] spawnpoints;

		private float timer;
		private Transform[] currentAvailableSpawnpoints;
		private Transform tr;

		private void Start ()
		{
			tr = GetComponent<Transform> ();
			SetSpawnTimer ();
			RefreshSpawnpointsList ();
		}

		private void Update ()
		{
			timer -= Time.deltaTime;

			if (timer <= 0.0f)
			{
				SpawnLevelAsset ();
				SetSpawnTimer ();
			}
		}

		private void SetSpawnTimer ()
		{
			timer = UnityEngine.Random.Range (minSpawnDelay, maxSpawnDelay);
		}

		private void SpawnLevelAsset ()
		{
			Transform currentSpawnpoint = GetSpawnpoint ();
			// Uses the integer overload of Random.Range, so the yaw is a whole number of degrees
			// from 0 to 359.
			float randomRotationY = UnityEngine.Random.Range (0, 360);
			Quaternion currentRotation = Quaternion.Euler (0, randomRotationY, 0);

			GameObject levelAssetGo = Instantiate (levelAssetPrefab, currentSpawnpoint.position, currentRotation);
			levelAssetGo.transform.SetParent (tr);
		}

		/// <summary>
		/// Takes the last entry of the shuffled list and removes that index; an exhausted list is
		/// refilled and reshuffled first.
		/// </summary>
		private Transform GetSpawnpoint ()
		{
			if (currentAvailableSpawnpoints.Length <= 0)
			{
				RefreshSpawnpointsList ();
			}

			Transform spawnpoint = currentAvailableSpawnpoints[currentAvailableSpawnpoints.Length - 1];
			ArrayUtils.RemoveItem (ref currentAvailableSpawnpoints, currentAvailableSpawnpoints.Length - 1);

			return spawnpoint;
		}

		private void RefreshSpawnpointsList ()
		{
			// Arrays are references, so the shuffle reorders the spawnpoints field itself.
			currentAvailableSpawnpoints = spawnpoints;
			Shuffle (new System.Random (), currentAvailableSpawnpoints);
		}

		private void Shuffle<T> (System.Random rng, T[] array)
		{
			int n = array.Length;
			while (n > 1) 
			{
				// Fisher–Yates: k is drawn from 0 to n-1 before n drops, then it swaps with the
				// new n. With 3 items, index 2 swaps first, then index 1.
				int k = rng.Next(n--);
				T temp = array[n];
				array[n] = array[k];
				array[k] = temp;
			}
		}
	}
}
