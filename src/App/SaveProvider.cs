/*
 * Base for save backends. A provider that needs no setup finishes initialization inside Init;
 * subclasses override Init, ReadSave and WriteSave.
 */
using UnityEngine;

namespace App {
	public class SaveProviderEvent : UnityEngine.Events.UnityEvent<SaveProvider> {}

	public class SaveProvider : MonoBehaviour {

		public string description;

		[HideInInspector]
		public bool initialized = false;
		[HideInInspector]
		public SaveProviderEvent onInitialized = new SaveProviderEvent();

		public virtual void Init() {
			InitializationComplete();
		}

		/// <summary>
		/// success becomes the component's enabled flag. A failed provider therefore still counts
		/// as initialized, but SaveController skips it for writes and records a null save for it on
		/// reads.
		/// </summary>
		protected void InitializationComplete(bool success=true) {
			enabled = success;

			initialized = true;
			onInitialized.Invoke(this);
		}

		public void WhenInitialized(UnityEngine.Events.UnityAction<SaveProvider> callback) {
			if(initialized)
				callback(this);
			else 
				onInitialized.AddListener(callback);
		}

		public virtual bool IsAvailable() {
			return true;
		}

		public bool IsInitialized() { 
			return initialized;
		}



		/// <summary>
		/// Overrides must call onRead with this provider, because SaveController waits for an
		/// answer from each enabled provider before it loads.
		/// </summary>
		public virtual void ReadSave(string key, System.Action<SaveProvider, byte[]> onRead) { 
		}

		public virtual void WriteSave(string key, byte[] bytes, System.Action<SaveProvider> onWrite=null) {
		}
	}
}
