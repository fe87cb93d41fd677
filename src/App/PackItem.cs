/*
 * A pack placed in a slot with its unlock timer. Fill draws contents from the filler for the
 * pack's tier. The acceleration price depends on the time left.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;

namespace App {

	public class PackItem {

		public class PackItemEvent : UnityEngine.Events.UnityEvent<PackItem> {}

		public TimerState timer;

		public Pack packRef;
		public PackTier tier;

		[ReadOnly]
		public PackContents contents;

		[ReadOnly]
		public bool isOpening;

		public int slot = -1;

		[Header("Events")]
		public PackItemEvent onStartUnlock = new PackItemEvent();
		public PackItemEvent onAccelerate = new PackItemEvent();
		public PackItemEvent onOpen = new PackItemEvent();
		public PackItemEvent onOpenComplete = new PackItemEvent();

		public void Fill(PackTier tier, List<ScriptableObject> exclude = null)
		{
			contents = new PackContents();

			// Tiers beyond the last filler are clamped: 3 fillers and tier 5 use filler 2.
			if ((int)tier >= packRef.fillers.Count) tier = (PackTier)(packRef.fillers.Count - 1);
			contents.tier = tier;

			PackFiller filler = packRef.fillers[(int)tier];
			filler.Fill(packRef,contents, exclude);
		}

		public int GetAcceleratePrice()
		{
			// Price per minute: without a timer, the full unlock time. 150 s left at 2 per minute
			// gives ceil(5) = 5.
			if (timer == null) return Mathf.CeilToInt(packRef.unlockMinutes*Pack.acceleratePricePerMinute);
			return Mathf.CeilToInt(timer.remaining*Pack.acceleratePricePerMinute / 60);
		}

		public void OpenComplete()
		{
			if (contents == null)
			{
				Debug.LogError("Pack not opening");
				return;
			}

			// Clearing contents ends the opening before listeners are notified.
			contents = null;

			onOpenComplete.Invoke(this);
		}

		public bool IsUnlocking()
		{
			return timer != null && timer.remaining > 0;
		}

		public string GetId()
		{
			return "packItem_"+slot;
		}

		public bool IsReadyToOpen()
		{
			// A remaining value of exactly 0 counts as ready rather than unlocking.
			return timer != null && timer.remaining <= 0;
		}

	}

}
