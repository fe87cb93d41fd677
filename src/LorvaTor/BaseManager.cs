/*
 * Base component that gets its SaveManager through the injector on Start and runs Load every time
 * that storage reports a loaded save. Subclasses override Load and Save and call LoadComplete,
 * which sets isLoaded and fires onLoad. WhenLoaded runs an action at once if loading is done,
 * otherwise queues it on onLoad. Clear stores null under storageKey and then reloads.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor
{
	public class BaseManager : MonoBehaviour
	{
		[ReadOnly]
		public bool isLoaded = false;
		[ReadOnly]
		public string storageKey;

		[Injection.Inject(false)]
		protected SaveManager storage;

		[System.NonSerialized]
		public UnityEvent onLoad = new UnityEvent();

		protected virtual void Start () 
		{ 
			Injection.Injector.Inject(this);
			storage.onSaveLoaded.AddListener(Load);
		}

		public void WhenLoaded(UnityAction action)
		{
			if(isLoaded)
			{
				action.Invoke();
			}
			else
			{
				onLoad.AddListener(action);
			}
		}

		protected virtual void Load()
		{

		}

		protected void LoadComplete()
		{
			isLoaded = true;
			onLoad.Invoke();
		}

		public virtual void Save()
		{

		}

		public virtual void Clear()
		{
			Debug.LogWarning("Clearing "+GetType().Name);
			storage.Set(storageKey, null);
			Load();
		}
	}
}
