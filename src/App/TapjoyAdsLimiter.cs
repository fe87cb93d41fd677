/*
 * Rate-limits ad plays with a saved list of play times. AddTimestamp appends the current local
 * time and saves it. ManageList drops entries that are at least MAX_TIMESTAMP_DURATION seconds
 * old, and the other public methods run it first. CanPlayAds allows a play only when fewer than
 * MAX_LISTED_ITEMS recent entries remain and the newest is at least MIN_DELAY_BETWEEN_AD seconds
 * old. limiterState is null until Load runs, so Load must come before the other calls.
 */
namespace App {
using UnityEngine;
using LorvaTor;
using System;
using System.Collections.Generic;

	public class TapjoyAdsLimiter : BaseManager {

		public const string STORAGE_KEY = "ads_limiter";
		/// <summary>
		/// Age in seconds after which a play time stops counting (86400 s is 24 h).
		/// </summary>
		public const int MAX_TIMESTAMP_DURATION = 86400;
		/// <summary>
		/// Seconds required between two plays (900 s is 15 min).
		/// </summary>
		public const int MIN_DELAY_BETWEEN_AD = 900;
		public const int MAX_LISTED_ITEMS = 5;


		[Serializable]
		public class SaveState {
			public List<System.DateTime> timestamps = new List<System.DateTime>();
		}

		private SaveState limiterState = null;


		private void Awake() {

			storageKey = STORAGE_KEY;
		}


		public bool CanPlayAds() {

			// first we check old timestamps
			ManageList();

			// Example: 4 entries with the newest 600 s old gives false, because 600 < 900; 5
			// entries gives false whatever their age.
			if ( limiterState.timestamps.Count < MAX_LISTED_ITEMS ) {
				if ( limiterState.timestamps.Count > 0 ) {
					var last = limiterState.timestamps.Count-1;
					var dateTimeNowInSeconds = (new TimeSpan(DateTime.Now.Ticks)).TotalSeconds;
					var dateTimeLastTimestampInSeconds = (new TimeSpan(limiterState.timestamps[last].Ticks)).TotalSeconds;

					if ( dateTimeNowInSeconds-dateTimeLastTimestampInSeconds >= MIN_DELAY_BETWEEN_AD ) {
						return true;
					}
				}
				else {
					return true;
				}
			}

			return false;
		}


		public void AddTimestamp() {

			limiterState.timestamps.Add(DateTime.Now);
			Save();
		}


		private void ManageList() {

			var dateTimeNowInSeconds = (new TimeSpan(DateTime.Now.Ticks)).TotalSeconds;
			var n = limiterState.timestamps.Count;

			// we ask in reverse to avoid shifting issues
			while ( n-- > 0 ) {

				// The loop walks backwards so RemoveAt does not shift entries that are still to be
				// checked.
				var dateTimeTimestampInSeconds = (new TimeSpan(limiterState.timestamps[n].Ticks)).TotalSeconds;

                if ( dateTimeNowInSeconds-dateTimeTimestampInSeconds >= MAX_TIMESTAMP_DURATION ) {
					
					// Each removal is saved at once, so pruned entries stay gone after a restart.
					limiterState.timestamps.RemoveAt(n);
					Save();
				}
			}
		}


		/// <summary>
		/// Returns a wait time, not a string. For a full list it is the time until the oldest entry
		/// expires, plus what is left of the minimum delay since the newest. Entries are appended
		/// in time order, so index 0 is the oldest. Example: 5 entries, oldest 23 h old, newest 5
		/// min old gives 3600 + 600 s, which is 1 h 10 min. An empty list gives zero.
		/// </summary>
		public TimeSpan GetShortestDelaiString() {
			ManageList();

			var TS = new TimeSpan();

			if ( limiterState.timestamps.Count > 0 ) {
				var firstTimestamps = limiterState.timestamps[0];
				var lastTimestamps = limiterState.timestamps[limiterState.timestamps.Count-1];

				// si len = max then polish time
				if ( limiterState.timestamps.Count >= MAX_LISTED_ITEMS ) {
					TS += TimeSpan.FromSeconds((double)MAX_TIMESTAMP_DURATION);
					TS -= DateTime.Now.Subtract(firstTimestamps);
				}

				var diffSec = MIN_DELAY_BETWEEN_AD - DateTime.Now.Subtract(lastTimestamps).TotalSeconds;

				Debug.Log(diffSec);

				// si pas de delai (yet) alors on skip
				if ( diffSec > 0 ) TS += TimeSpan.FromSeconds(diffSec);
			}
			return TS;
		}


		protected override void Load() {

			// When nothing is saved yet, a fresh empty state is created and stored at once.
			limiterState = storage.Get<SaveState>(STORAGE_KEY);

			if ( limiterState == null ) {
				limiterState = new SaveState();
				Save();
			}

			ManageList();

			// LoadComplete runs only after expired entries have been pruned.
			LoadComplete();
		}


		public override void Save() {

			storage.Set(STORAGE_KEY, limiterState);
		}

	}
}
