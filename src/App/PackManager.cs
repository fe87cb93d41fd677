/*
 * Keeps a fixed number of reward-pack slots, saves them as PackInfo records under STORAGE_KEY, and
 * drives their unlock timers and opening. Load reads the saved state and rebuilds the runtime
 * PackItem list from it in the same order. It then waits for the first timer update before
 * reattaching saved timers; until then, and while offline, IsInValidState refuses unlocks. Add
 * fills the lowest free slot, Unlock runs one timer at a time by default, Accelerate pays through
 * the store to end a timer, and Open grants currency and unit items and then frees the slot. Packs
 * given by GiveAndOpen never enter a slot or get a timer.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;

namespace App {
	public class PackManager : BaseManager {

		public const string STORAGE_KEY = "packs";

		#region Services

		[Inject(false)]
		TimeManager time;
		
		[Inject(false)]
		Timers timers;
		
		[Inject(false)]
		Store store;
		
		[Inject(false)]
		Wallet wallet;
		
		[Inject(false)]
		Scenes scenes;
		
		[Inject(false)]
		Notification notification;

		[Inject(false)]
		Workshop workshop;

		[Inject(false)]
		GameAnalytics analytics;

		#endregion

		public bool bypassValidTest;		// bypasses the valid state test (used for GM)

		// variables
		public int packSlots = 4;
		bool timersReady = false;		// are timers created anyway

		/// <summary>
		/// Awake copies this into a static field on Pack, so every pack shares it and later changes
		/// here do not reach Pack.
		/// </summary>
		[Tooltip("diamonds per minute")]
		public float acceleratePricePerMinute = 0.1f;

		[Tooltip("Pack types")]
		public List<Pack> packs = new List<Pack>();

		/// <summary>
		/// Rebuilt from state.items by InitPackItems in the same order, which InitPackItem and
		/// OnFirstTimerUpdate rely on.
		/// </summary>
		[Tooltip("Pack items")]
		public List<PackItem> packItems = new List<PackItem>();

		/// <summary>
		/// Null from Awake until Load assigns it; Add, Save and IsInValidState treat null as not
		/// loaded.
		/// </summary>
		[ReadOnly] public SaveState state = new SaveState();

		#region Events

		[Header("Events")]
		public PackItemEvent onOpenPackItem = new PackItemEvent();
		public PackItemEvent onAddPackItem = new PackItemEvent();
		public PackItemEvent onAmountChange = new PackItemEvent();

		public class PackItemEvent : UnityEngine.Events.UnityEvent<PackItem> { }


		#endregion

		#region Initialize

		void Awake() {
			storageKey = STORAGE_KEY;
			state = null;
			Pack.acceleratePricePerMinute = acceleratePricePerMinute;
		}

		/// <summary>
		/// Runs only when the app pauses: each item still counting down gets a notification with
		/// its remaining whole seconds. slotIndex is the item's position in packItems, not its slot
		/// field.
		/// </summary>
		void OnApplicationPause(bool pauseStatus) {
			if(!pauseStatus)
				return;

			int slotIndex = 0;
			foreach(PackItem packItem in packItems) {
				if(packItem.timer != null && packItem.timer.remaining > 0) {
					notification.packReady(slotIndex, packItem.packRef.id, (int)packItem.timer.remaining);
				}
				slotIndex++;
			}
		}

		/// <summary>
		/// Invalid while timers are not reattached, state is not loaded or the device has no
		/// network. Every failure asks TimeManager to refresh the time; required only adds the
		/// error log.
		/// </summary>
		public bool IsInValidState(bool required=false) {
			if(bypassValidTest)
				return true;
			// invalid = paused
			if(!timersReady || state == null || Application.internetReachability == NetworkReachability.NotReachable) {
				if(required)
					Debug.LogError("Invalid state/time (user should have been notified)");
				time.UpdateTime();
				return false;
			}
			return true;
		}

		#endregion

		#region Pack creation

		/// <summary>
		/// Tier1 is reported until Load assigns a state.
		/// </summary>
		public PackTier GetBestTier() {
			if(state == null)
				return PackTier.Tier1;
			return state.bestTier;
		}
		
		public Pack GetPackRefByStoreItem(StoreItem item) {
			foreach(Pack pack in packs) {
				if(pack.storeItem == item)
					return pack;
			}
			return null;
		}

		/// <summary>
		/// Returns null for an unknown id, which InitPackItem then stores as a null packRef.
		/// </summary>
		public Pack GetPackRefById(string id) {
			foreach(Pack pack in packs) {
				if(pack.id == id)
					return pack;
			}
			return null;
		}

		/// <summary>
		/// Only a successful store transaction releases the pack; otherwise nothing is given and
		/// null is returned.
		/// </summary>
		public PackItem GiveAndOpen(Pack packRef, int count, StoreTransaction transaction) {
			if(transaction == null || !transaction.success) {
				Debug.LogError("Illegal operation");
				return null;
			}

			return GiveAndOpen(packRef, count);
		}

		/// <summary>
		/// The daily reward and game reward overloads forward without any check.
		/// </summary>
		public PackItem GiveAndOpen(Pack packRef, int count, DailyRewardManager dailyRewards) {
			return GiveAndOpen(packRef, count);
		}

		public PackItem GiveAndOpen(Pack packRef, int count, GameReward reward) {
			return GiveAndOpen(packRef, count);
		}

		/// <summary>
		/// Builds a one-off item with slot -1 at the best tier. It is never added to packItems or
		/// state.items, so IsStandard is false and Open skips CanOpen, timer clearing and slot
		/// removal.
		/// </summary>
		public PackItem GiveAndOpen(Pack packRef, int count) {
			PackItem packItem = new PackItem();
			packItem.slot = -1;
			packItem.tier = GetBestTier();
			packItem.packRef = packRef;
			Open(packItem);
			return packItem;
		}

		/// <summary>
		/// Counts by reference equality of packRef, one per slotted item, regardless of tier.
		/// </summary>
		public int AmountOf(Pack pack) {
			int total = 0;
			foreach(PackItem item in packItems) {
				if(item.packRef == pack)
					total += 1;
			}
			return total;
		}

		/// <summary>
		/// Returns false before Load or when every slot is taken. The PackInfo is appended to
		/// state.items first, so InitPackItem finds it at position packItems.Count. For example,
		/// with two packs held, the new info sits at index 2 and takes the lowest free slot.
		/// </summary>
		public bool Add(Pack pack, PackTier tier) {
			if(state == null) {
				Debug.LogWarning("Not adding pack: not ready.");
				return false;
			}
			// no more space
			if(IsFull()) {
				return false;
			}

			// register the pack for save
			PackInfo packInfo = new PackInfo();
			packInfo.packRefId = pack.id;
			packInfo.slot = GetAvailableSlot();
			packInfo.tier = tier;
			state.items.Add(packInfo);

			PackItem packItem = InitPackItem(packInfo);

			// Only ever raises bestTier, which GiveAndOpen and alwaysBestTier packs use later.
			CheckBestTier(tier);

			// exit
			Debug.Log("Added 1  '"+pack.id+"' pack, tier " + tier + ", current amount: " + AmountOf(pack));
			onAddPackItem.Invoke(packItem);
			onAmountChange.Invoke(packItem);
			Save();

			analytics.PackAdd(pack);
			return true;
		}

		/// <summary>
		/// A second call for the same item returns at the contains check. Open depends on this,
		/// because it removes slotted items early and onOpenComplete calls here again.
		/// </summary>
		void RemovePackItem(PackItem item) {
			// no pack with this id
			if(!packItems.Contains(item))
				return;

			// remove item
			packItems.Remove(item);
			onAmountChange.Invoke(item);
		}

		/// <summary>
		/// Also removes the saved record matched by slot, so the pack does not return on the next
		/// Load.
		/// </summary>
		void RemovePackItem(PackItem item, bool removePackInfo) {
			// no pack with this id
			if(!packItems.Contains(item))
				return;

			// remove info
			if(removePackInfo) {
				state.items.Remove(GetPackInfo(item));
			}

			// remove item
			RemovePackItem(item);
		}

		/// <summary>
		/// Replaces the list and rebuilds it in state.items order, so packItems index i mirrors
		/// state.items index i.
		/// </summary>
		void InitPackItems() {
			if(state == null) {
				Debug.LogError("Cannot InitPackItems if save state is null");
				return;
			}

			packItems = new List<PackItem>();

			int stateItemCount = state.items.Count;
			for(int i=0; i<stateItemCount; i++) {
				InitPackItem(state.items[i]);
			}
		}

		/// <summary>
		/// Tier and pack id are read from state.items at index packItems.Count, not from info, so
		/// infos must be passed in list order; InitPackItems and Add both do this. When all slots
		/// are taken, returns null without adding.
		/// </summary>
		PackItem InitPackItem(PackInfo info) {
			if(IsFull()) {
				Debug.LogError("Cannot add pack, already full.");
				return null;
			}

			int index = packItems.Count;

			// init pack item
			PackItem packItem = new PackItem();
			packItem.slot = info.slot;
			packItem.tier = state.items[index].tier;
			packItem.packRef = GetPackRefById(state.items[index].packRefId);
			packItems.Add(packItem);

			return packItem;
		}


		#endregion

		#region Unlock

		/// <summary>
		/// Checks run in this order: another item already unlocking (when onlyOneRule is set), then
		/// invalid time or network, then a slot out of range or an item that is opening. An item
		/// that is already unlocking gets its existing timer back. Otherwise any timer stored under
		/// the item's id is dropped and a new one of unlockMinutes*60 seconds is created; for
		/// example, 180 minutes gives 10800 seconds.
		/// </summary>
		public TimerState Unlock(PackItem packItem, bool onlyOneRule=true) {
			// only one pack pack can be unlocking
			if(onlyOneRule && IsUnlocking())
				return null;
			
			// invalid state
			if(!IsInValidState(true))
				return null;
			
			// isStandard
			bool isStandardItem = IsStandard(packItem);
			if(!isStandardItem) {
				Debug.LogError("Cannot unlock a packItem that isn't in the list");
				return null;
			}
			
			// already unlocking
			if(packItem.IsUnlocking()) {
				Debug.LogWarning("Already unlocking packItem[" + packItem.slot + "]");
				return packItem.timer;
			}
			
			// override current timer
			string id = packItem.GetId();
			timers.Remove(id);
			TimerState timer = timers.Create(packItem.packRef.unlockMinutes * 60, id, true);
			
			// set timer to info (for save)
			GetPackInfo(packItem).timerId = timer.id;
			
			// set timerState to packItem
			packItem.timer = timer;
			
			// event
			packItem.onStartUnlock.Invoke(packItem);
			// Saving persists the new timerId, so OnFirstTimerUpdate can reattach this timer after
			// a restart.
			Save();

			analytics.PackUnlock(packItem.packRef);
			
			return timer;
		}
		
		/// <summary>
		/// With no timer, fails at once and reports false with no transaction. Otherwise the price
		/// from GetAcceleratePrice is charged through store.Buy. The timer is ended and both timers
		/// and state are saved only when the purchase callback reports success; onComplete runs on
		/// every outcome.
		/// </summary>
		public StoreTransaction Accelerate(PackItem packItem, System.Action<PackItem, bool, StoreTransaction> onComplete=null) {
			bool success = true;
			if(!HasTimer(packItem, true))
				success = false;
			
			if(!success) {
				if(onComplete != null)
					onComplete.Invoke(packItem, false, null);
				return null;
			}
			
			// pay
			int price = packItem.GetAcceleratePrice();
			return store.Buy(packItem.packRef.storeItem, new Wallet.UpdateReason("pack_acceleration", packItem.packRef.id), (transaction)=>{
				if(transaction.success) {
					packItem.timer.End();
					timers.Save();
					Save();
					packItem.onAccelerate.Invoke(packItem);

					analytics.PackAccelerate(packItem.packRef);
				}
				if(onComplete != null)
					onComplete.Invoke(packItem, transaction.success, transaction);
			}, price);
		}


		/// <summary>
		/// True if any packItem is unlocking
		/// </summary>
		public bool IsUnlocking() {
			foreach(PackItem packItem in packItems) {
				if(packItem.IsUnlocking())
					return true;
			}
			return false;
		}

		#endregion

		#region Local logic

		/// <summary>
		/// PackTier compares by enum value: a higher tier raises bestTier, while an equal or lower
		/// one leaves it unchanged.
		/// </summary>
		PackTier CheckBestTier(PackTier tier) {
			if(tier > state.bestTier) {
				state.bestTier = tier;
			}
			return GetBestTier();
		}

		/// <summary>
		/// Matches on the slot field and returns null for an empty slot.
		/// </summary>
		public PackItem GetPackItemBySlot(int slotIndex) {
			foreach(PackItem p in packItems) {
				if(p.slot == slotIndex)
					return p;
			}
			return null;
		}

		/// <summary>
		/// Marks taken slots and returns the lowest free one; for example, with packSlots 4 and
		/// items in slots 0 and 2, it returns 1. Every item in packItems must hold a slot inside
		/// the range. -1 comes back only when all slots are taken, which Add's IsFull check rules
		/// out.
		/// </summary>
		int GetAvailableSlot() {
			bool[] slots = new bool[packSlots];
			foreach(PackItem p in packItems) {
				slots[p.slot] = true;
			}
			for(int i=0; i<slots.Length; i++) {
				if(!slots[i])
					return i;
			}
			Debug.LogError("Tried to find an available slot for a packItem but failed.");
			return -1;
		}

		public bool IsFull() {
			return packItems.Count >= packSlots;
		}

		/// <summary>
		/// Slots are unique among saved records, so matching by slot finds the item's own record.
		/// Returns null when no record has that slot, as for slot -1 items.
		/// </summary>
		PackInfo GetPackInfo(PackItem item) {
			foreach(PackInfo p in state.items) {
				if(p.slot == item.slot)
					return p;
			}
			return null;
		}

		// PackItem is only standard if it is not opening and ready.
		// If it doesn't have any timer, but it has a slot position..
		// this is an exception
		bool IsStandard(PackItem item) {
			return item.slot >= 0 && item.slot < packSlots && !item.isOpening;
		}

		/// <summary>
		/// HasTimer is checked before timer.remaining, which would otherwise be read on a null
		/// timer. A timer that has reached zero lets the pack open; one still counting down does
		/// not.
		/// </summary>
		public bool CanOpen(PackItem packItem, bool required=false) {
			// cannot be already opening
			if(packItem.isOpening) {
				if(required)
					Debug.LogWarning("Pack already opening");
				return false;
			}
			// must have a timer
			if(!HasTimer(packItem, required))
				return false;
			// timer cannot be active
			if(packItem.timer.remaining > 0) {
				if(required)
					Debug.LogWarning("Pack not ready to open");
				return false;
			}
			// not in packItems
			if(!packItems.Contains(packItem)) {
				if(required)
					Debug.LogError("Pack item is not in list.");
				return false;
			}
			return true;
		}

		#endregion

		#region open

		/// <summary>
		/// Slotted items must pass CanOpen and lose their timer first; slot -1 items skip both
		/// steps. An item already opening fails CanOpen, so it is not filled and granted again.
		/// </summary>
		public PackItem Open(PackItem packItem) {
			// packItem is standard (it isn't dropping from?)
			bool isStandardItem = IsStandard(packItem);

			if((isStandardItem || packItem.isOpening) && !CanOpen(packItem, true)) return null;

			if(isStandardItem) ClearTimer(packItem);


			// fill with data
			PackTier tier = packItem.tier;

			// if pack.alwaysBestTier, always open with the most recent tier
			if(packItem.packRef.alwaysBestTier) {
				// Replaces the tier stored with the item by the best tier seen so far.
				tier = GetBestTier();
				Debug.Log("Pack '"+packItem.packRef.id+"' always best tier: " + tier);

			}
			// Fill gets the chosen tier and a copy of the list from workshop.GetUnitWithFullItems.
			// isOpening is set right after, so the item no longer passes CanOpen or IsStandard.
			packItem.Fill(tier, new List<ScriptableObject>(workshop.GetUnitWithFullItems().ToArray()));
			packItem.isOpening = true;

			// free currency
			if(packItem.contents.hard != 0)
				wallet.Add(Store.Currency.hard, packItem.contents.hard, new Wallet.UpdateReason("pack_content", packItem.packRef.id));
			// Zero amounts are skipped, so only currencies actually in the pack reach the wallet.
			if(packItem.contents.soft != 0)
				wallet.Add(Store.Currency.soft, packItem.contents.soft, new Wallet.UpdateReason("pack_content", packItem.packRef.id));

			// free unique items
			foreach(ScriptableObject unique in packItem.contents.uniqueItems) {
				// Only UnitType entries are granted, each with the count Fill stored for it in
				// uniqueItemsCount.
				if(!(unique is UnitType))
					continue;

				workshop.AddItem(unique as UnitType, packItem.contents.uniqueItemsCount[unique]);
			}
			
			// open is complete after user close its popup..
			// but we remove it early, so that next packItems can open
			if(isStandardItem)
				RemovePackItem(packItem, true);

			packItem.onOpen.Invoke(packItem);
			onOpenPackItem.Invoke(packItem);

			analytics.PackOpen(packItem.packRef);

			// For slotted items, which were already removed above, this later removal returns
			// early.
			packItem.onOpenComplete.AddListener(RemovePackItem);
			
			return packItem;
		}


		#endregion

		#region Timer

		/// <summary>
		/// packItems must already be built, since OnFirstTimerUpdate walks them; Load calls this
		/// after InitPackItems.
		/// </summary>
		protected void InitTimers() {
			time.UpdateTime();
			time.onInvalid.AddListener(OnInvalidTime);
			timers.onUpdate.AddListener(OnFirstTimerUpdate);
		}

		/// <summary>
		/// Drops readiness and re-arms the first-update listener, so timers are reattached from
		/// their saved ids once time is valid again. The timersReady check keeps the listener from
		/// being added twice.
		/// </summary>
		protected void OnInvalidTime() {
			if(timersReady) {
				timersReady = false;

				// will restore timers when ready
				timers.onUpdate.AddListener(OnFirstTimerUpdate);
			}
		}

		/// <summary>
		/// Runs once per readiness cycle. infoIndex advances only for slotted items and assumes
		/// they line up with state.items in order. A saved id whose timer no longer exists is
		/// cleared. A timer that is found is attached, and onStartUnlock fires just as it does in
		/// Unlock.
		/// </summary>
		protected void OnFirstTimerUpdate() {
			timersReady = true;

			// no need to restore timers anymore
			timers.onUpdate.RemoveListener(OnFirstTimerUpdate);

			// init timers
			int infoIndex = 0;

			foreach(PackItem packItem in packItems) {
				if(!IsStandard(packItem)) {
					continue;
				}

				if(!state.items[infoIndex].timerId.IsNullOrEmpty()) {

					string id = state.items[infoIndex].timerId;
					TimerState timer = timers.Get(id, false);

					if(timer == null) {
						Debug.LogError("Timer '"+id+"' not found for " + packItem.slot);
						ClearTimer(packItem);
					} else {
						packItem.timer = timer;
						Debug.Log(packItem.GetId() + ": " + timer.remaining + " / " + timer.total);
						packItem.onStartUnlock.Invoke(packItem);
					}
				}
				infoIndex++;
			}
		}

		/// <summary>
		/// Determines whether the pack has an timer. If timer is missing, log an error if required = true
		/// </summary>
		public bool HasTimer(PackItem packItem, bool required=false) {
			if(required && packItem.timer == null) {
				Debug.LogError("Pack has no timer");
			}
			return !(packItem.timer == null);
		}

		/// <summary>
		/// Clears the timer.
		/// </summary>
		protected void ClearTimer(PackItem packItem) {
			// After the removal by id, the held TimerState is also removed directly. The saved
			// timerId is blanked, so Load and OnFirstTimerUpdate ignore it afterwards.
			TimerState copy = packItem.timer;
			timers.Remove(packItem.GetId());
			GetPackInfo(packItem).timerId = string.Empty;
			packItem.timer = null;
			if(copy != null) {
				timers.Remove(copy);
			}
		}

		#endregion

		#region Save

		/// <summary>
		/// Timers from the previous state are removed before that state is replaced. A missing save
		/// gives a fresh state, which is written at once. Items are rebuilt before InitTimers so
		/// the first timer update can find them, and LoadComplete comes last.
		/// </summary>
		protected override void Load() {
			// clean up previous timers
			if(state != null) {
				foreach(PackInfo info in state.items) {
					if(!info.timerId.IsNullOrEmpty()) {
						timers.Remove(info.timerId);
					}
				}
			}
			
			state = storage.Get<SaveState>(storageKey);
			if(state == null) {
				state = new SaveState();
				Save();
			}
			InitPackItems();
			InitTimers();
			LoadComplete();
		}

		public override void Save() {
			if(state == null) {
				Debug.LogError("Cannot Save because saveState is empty");
				return;
			}
			storage.Set(storageKey, state);
		}

		/// <summary>
		/// winSequenceIndex is the last position used in GameRewards' win drop sequence; -1 means
		/// none has been used yet.
		/// </summary>
		[System.Serializable]
		public class SaveState {
			public PackTier bestTier = PackTier.Tier1;
			public List<PackInfo> items = new List<PackInfo>();
			public int winSequenceIndex = -1;
		}

		/// <summary>
		/// One saved slot: timerId stays empty while the pack is not unlocking, and no two records
		/// share a slot.
		/// </summary>
		[System.Serializable]
		public class PackInfo {
			public PackTier tier;
			public string packRefId = string.Empty;
			public string timerId = string.Empty;
			public int slot = -1;
		}

		#endregion

	}
}
