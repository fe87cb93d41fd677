/*
 * Coordinates reading and writing one encrypted save across the SaveProvider components on the
 * same object. Start keeps the available providers and initializes them. Once the last one reports
 * in, LoadSave reads every provider and waits until each has answered. It then loads the single
 * agreeing save, or asks the player to pick between two that differ. After that, each save update
 * restarts a one-second countdown in Update; when it runs out, the current save is serialized,
 * encrypted once and handed to every enabled provider.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;

namespace App {
	public class SaveController : MonoBehaviour {

		#region init

		[Inject(false)]
		private SaveManager saveManager;

		[Inject(false)]
		private Scenes scenes;


		[HideInInspector]
		public bool initialized = false;

		#endregion

		#region options

		public bool debug = false;

		/// <summary>
		/// The key under which every provider reads and writes.
		/// </summary>
		public string saveName = "save";

		/// <summary>
		/// Seconds without a save update that must pass before a write.
		/// </summary>
		private const float WRITE_FREQUENCY = 1;

		private const string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

		#endregion

		#region events

		[HideInInspector]
		public UnityEngine.Events.UnityEvent onInitialized = new UnityEngine.Events.UnityEvent();

		#endregion

		#region Internal


		[ReadOnly]
		public List<SaveProvider> providers = new List<SaveProvider>();

		#endregion

		#region InitializeProviders

		void Start() {
			Injector.Inject(this);

			Log("Start initialization");

			// get list of active
			SaveProvider[] theProviders = GetComponents<SaveProvider>();
			// Providers that report themselves unavailable are left out, so they count neither for
			// initialization nor for reads.
			foreach(SaveProvider p in theProviders) {
				if(p.IsAvailable())
					providers.Add(p);
			}


			// init providers
			foreach(SaveProvider p in providers) {
				Log("Start initialization " + p);
				// The callback is registered before Init, so a provider that finishes inside Init
				// still reports in.
				p.WhenInitialized(OnProviderInitialized);
				p.Init();
			}

			saveManager.onSaveUpdated.AddListener(OnSaveUpdated);
		}

		bool AllProvidersInitialized() {
			foreach(SaveProvider p in providers) {
				if(!p.IsInitialized())
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each provider drops this listener once. When all are done, LoadSave runs after a 0.1
		/// second delay.
		/// </summary>
		void OnProviderInitialized(SaveProvider initiliazedProvider) {
			Log("Provider initialized " + initiliazedProvider);
			initiliazedProvider.onInitialized.RemoveListener(OnProviderInitialized);
			if(!AllProvidersInitialized())
				return;
			Log("All providers initialized");

			UI.Animations.DelayCallTo(LoadSave, 0.1f, transform);
		}

		void InitializationComplete() {
			initialized = true;
			onInitialized.Invoke();
			Log("Initialization complete");
		}

		/// <summary>
		/// Late callers run immediately, since the event has already fired.
		/// </summary>
		public void WhenInitialized(UnityEngine.Events.UnityAction callback) {
			if(initialized)
				callback.Invoke();
			else 
				onInitialized.AddListener(callback);
		}

		#endregion

		#region LoadSaveData

		/// <summary>
		/// The callback runs after every answer with the growing dictionary, so callers compare its
		/// count with providers.Count and act only on the full set. Disabled providers count as a
		/// null save, and unreadable bytes also turn into null through DeserializeSave.
		/// </summary>
		void GetSaveList(System.Action<Dictionary<SaveProvider, Save>> callback) {
			Dictionary<SaveProvider, Save> saves = new Dictionary<SaveProvider, Save>();
			foreach(SaveProvider provider in providers) {
				if(!provider.enabled) {
					saves.Add(provider, null);
					callback(saves);
					continue;
				}

				provider.ReadSave(saveName, (SaveProvider p, byte[] bytes)=>{

					Save save = DeserializeSave(bytes);

					Log("Save read by provider " + provider + " : " + save);
					saves.Add(p, save);
					callback(saves);
				});
			}
		}

		/// <summary>
		/// Walks providers in list order. The first non-null save is chosen, and later saves with
		/// the same updated stamp count as the same save. The first save that differs opens the
		/// conflict popup and ends the walk without calling OnSelected. With no saves at all,
		/// OnSelected receives null for both.
		/// </summary>
		void CheckConflict(Dictionary<SaveProvider, Save> saves, System.Action<Save, SaveProvider> OnSelected, System.Action<Save, SaveProvider> onConflictResolved) {
			// find the best save
			Save selectedSave = null;
			SaveProvider selectedProvider = null;
			foreach(SaveProvider provider in providers) {
				Save save = saves[provider];
				if(save == null)
					continue;

				// save1 = best (first save)
				if(selectedSave == null) {
					selectedSave = save;
					selectedProvider = provider;
					continue;
				}

				// same updated date... therefore same save
				if(selectedSave.updated == save.updated)
					continue;

				// conflict resolution: let the user choose between local save1 and save
				SavePopups.ShowConflict(scenes, selectedSave, save, selectedProvider, provider, onConflictResolved);
				return;
			}

			OnSelected(selectedSave, selectedProvider);
		}

		/// <summary>
		/// A null selection starts from a new Save, and updated is logged as DateTime ticks. Both
		/// branches finish initialization.
		/// </summary>
		void LoadSave() {
			Log("Load save");

			GetSaveList((saves)=>{

				// not all saves read yet
				if(saves.Count != providers.Count)
					return;
				
				Log("Save list complete");
				
				CheckConflict(saves, (save, provider) => {
					if(save == null) {
						Log("No save, create a new one");	
						save = new Save();
					}

					Log(string.Format("Save selected from {0} ({1})", provider, new System.DateTime(save.updated)));
					
					// apply save state
					saveManager.LoadSave(save);
					
					// finished
					InitializationComplete();
				}, (save, provider) => {
					Log(string.Format("Conflict resolve by choosing the save from {0} ({1})", provider, new System.DateTime(save.updated)));
					saveManager.LoadSave(save);
					InitializationComplete();
				});

			});
		}

		/// <summary>
		/// Reads all providers again. When they agree nothing happens; on a conflict the Title
		/// scene is pushed and the chosen save is loaded.
		/// </summary>
		public void VerifySave() {
			Log("Verify save");
			
			GetSaveList((saves)=>{
				
				// not all saves read yet
				if(saves.Count != providers.Count)
					return;
				
				Log("Save list complete");
				
				CheckConflict(saves, (save, provider) => {

				}, (save, provider) => {
					Log(string.Format("Conflict resolve by choosing the save from {0} ({1})", provider, new System.DateTime(save.updated)));

					scenes.Push("Title", null, "Loading");
					// force a cloud write by beconferming to the "cloud version"
					saveManager.LoadSave(save);
				});
				
			});
		}

		#endregion

		#region WriteSaveData
		float timeBeforeWrite = 0;

		/// <summary>
		/// Every update restarts the countdown, so a burst of changes gives a single write: updates
		/// at 0 s and 0.5 s lead to a write at about 1.5 s.
		/// </summary>
		void OnSaveUpdated() {
			timeBeforeWrite = WRITE_FREQUENCY;
		}

		/// <summary>
		/// BeforeWriting runs before serialization, so the bytes include its changes. The same
		/// encrypted bytes go to every enabled provider.
		/// </summary>
		void WriteSave(Save save) {
			save.BeforeWriting();
			byte[] bytes = LorvaTor.BytesUtils.ToBytes(save);
			bytes = LorvaTor.Crypto.Encrypt(bytes, ENCRYPTION_KEY);
			foreach(SaveProvider p in providers) {
				if(!p.enabled)
					continue;
				p.WriteSave(saveName, bytes, OnSaveWrite);
			}
		}

		void OnSaveWrite(SaveProvider provider) {
			Log("Save write by provider " + provider);
		}

		#endregion

		/// <summary>
		/// Empty input, and any failure in decryption or deserialization, gives null, which
		/// CheckConflict treats as no save.
		/// </summary>
		private Save DeserializeSave(byte[] bytes) {
			if(bytes == null || bytes.Length == 0)
				return null;
			try {
				bytes = LorvaTor.Crypto.Decrypt(bytes, ENCRYPTION_KEY);
				Save save = BytesUtils.FromBytes<Save>(bytes);
				save.AfterReading();
				return save;
			} catch(System.Exception e) {
				Log("DeserializeSave failed");
				Log(e.ToString());
				Log(e.StackTrace);

				// invalid save
				return null;
			}
		}
		
		/// <summary>
		/// Unscaled time keeps the countdown running even while timeScale is zero. The write
		/// happens only on the frame where the countdown crosses zero.
		/// </summary>
		void Update() {
			// write cloud file if necessary
			if(timeBeforeWrite > 0) {
				timeBeforeWrite -= UnityEngine.Time.unscaledDeltaTime;
				if(timeBeforeWrite <= 0) {
					WriteSave(saveManager.current);
				}
			}
		}

		void Log(string s) {
			if(debug)
				Debug.Log("SaveController : " + s);
		}
	}
}
