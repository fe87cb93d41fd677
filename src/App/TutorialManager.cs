/*
 * Holds the tutorial types, runs at most one tutorial at a time through a state machine, and saves
 * which tutorials are finished. Awake indexes the types by id. Load resets every type and sets
 * isComplete from the stored list of ids. Run finds the state class whose name matches the type by
 * reflection, initialises it, and hands it to the state machine unless it is complete, cannot
 * start, or is already running. Entering a state raises onTutorial and hooks its onComplete, so a
 * finished tutorial is added to the save and written at once.
 */
using System;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.UI;
using UnityEngine;

namespace App
{
	/// <summary>
	/// Tutorial manager.
	/// </summary>
	public class TutorialManager : BaseManager
	{
		public const string STORAGE_KEY		= "TutorialManager";
		private SaveState saveState;

		[NonSerialized]
		public StateMachine<TutorialState> states = new StateMachine<TutorialState>();
		public List<TutorialType> types = new List<TutorialType>();
		/// <summary>
		/// Filled in Awake from types. Entries without an id are logged and left out, and when two
		/// types share an id the later one wins.
		/// </summary>
		protected Dictionary<string, TutorialType> map = new Dictionary<string, TutorialType>();
		protected int currentIndex = -1;

		//--
		[Serializable]
		public class TutorialEvent : UnityEngine.Events.UnityEvent<TutorialState> {}

		// --
		[Header("Events")]
		public TutorialEvent onTutorial = new TutorialEvent();
		public TutorialState Current { get { return states.Current; } }

		#region Class
		private void Awake()
		{
			storageKey = STORAGE_KEY;

			states.onEnter += OnEnter;
			states.onExit += OnExit;

			// States
			foreach (TutorialType type in types)
			{
				if (type.id.IsNullOrEmpty())
				{
					Debug.LogError("Tutorial " + type + " has no id!");
					continue;
				}
				map[type.id] = type;
			}
		}

		private void Update()
		{
			states.Update();
		}

		private void OnEnter(TutorialState state)
		{
			onTutorial.Invoke(Current);
			Current.onComplete += OnTutorialComplete;
		}
		
		private void OnExit(TutorialState state)
		{
			Debug.Log("Exited " + state.GetType());
		}

		private void OnDestroy()
		{
		}
		#endregion
		public TutorialType GetById(string id)
		{
			// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException instead of
			// returning null.
			return map[id];
		}

		public TutorialType GetByName(string name)
		{
			// Linear search that returns the first type with a matching name, or null if none
			// matches.
			foreach (TutorialType tt in types)
			{
				if (tt.name == name) return tt;
			}
			return null;
		}

		#region Lifecycle
		/// <summary>
		/// Starts a tutorial from a tutorial type.. iterating class names
		/// any long delayed/waiting events may interfere with tutorials; should be cancelled
		///
		/// For some reason it returns generic 'TutorialState' however we should cast it to
		/// proper
		/// </summary>
		public TutorialState Run(TutorialType type, Action<TutorialState> onStart = null)
		{
			// The class is resolved by its namespace-qualified name; for example, a type named
			// PackTutorial resolves to App.PackTutorial. Type.GetType without an assembly name
			// only searches the calling assembly and mscorlib.
			string name = "App." + type.name;
			Type typeClass = Type.GetType(name);
			if (typeClass == null)
			{
				Debug.LogError("TutorialType '" + name + "' not found. Maybe prefab types does not match?");
				return null;
			}

			// Already complete
			if (type.isComplete) return null;

			// Create & run
			TutorialState tutorial = Activator.CreateInstance(typeClass) as TutorialState;
			tutorial.Init(type);
			return Run(type, tutorial, onStart);
		}

		/// <summary>
		/// Run a tutorial by its state class
		/// </summary>
		public T Run<T>(Action<T> onStart = null) where T : TutorialState
		{
			Type type = typeof(T);
			// This reverses the mapping in the other Run: App.PackTutorial becomes PackTutorial,
			// which is then matched against TutorialType.name.
			string name = type.ToString().Replace("App.", string.Empty);

			// Tutorial type like 'QuestTut'
			TutorialType q = GetByName(name);
			if (q == null)
			{
				Debug.LogError("Tutorial '" + name + "' not found. State class name must match TutorialType.name");
				return default(T);
			}

			// Already completed
			if (q.isComplete) return default(T);

			//
			TutorialState tutorial = Activator.CreateInstance(type) as TutorialState;
			tutorial.Init(q);
			return Run(q, tutorial, onStart == null ? null : (Action<TutorialState>)(state => onStart(state as T))) as T;
		}

		private TutorialState Run(TutorialType type, TutorialState tutorial, Action<TutorialState> onStart = null)
		{
			// Check saved completion
			if (type.isComplete) return null;

			// Check tutorial is valid
			if (!tutorial.CanStart())
			{
				Debug.LogWarning("Tutorial does not meet requirements");
				return null;
			}

			// When the same type is already running, the running instance is returned and given to
			// onStart, and the newly created instance is dropped.
			if (Current != null && Current.type == type)
			{
				Debug.LogWarning("Already on " + type);
				if (onStart != null) onStart(Current);
				return Current;
			}
    		Debug.Log("Starting " + type);

			if (onStart != null) tutorial.onStart += onStart;
			// onStart is attached before the change because the state calls it from Enter.
			states.Change(tutorial);
			return tutorial;
		}
		#endregion

		#region Saving
		private void OnTutorialComplete(TutorialState tutorial)
		{
			Debug.Log("Completed tutorial " + Current.GetType());
			// Records the id of Current, the state that raised onComplete, and writes the save
			// immediately.
			saveState.completed.Add(Current.type.id);
			Save();
		}

		[Serializable]
		public class SaveState
		{
			// Version
			public string version = "1.0";

			// Completed tutorial id's
			public List<string> completed = new List<string>();
		}

		protected override void Load()
		{
			foreach (TutorialType type in types)
			{
				// Every type is reset before the saved ids are applied, so the final isComplete
				// values come only from storage.
				type.Reset();
			}

			// v1.0
			saveState = storage.Get<SaveState>(STORAGE_KEY);
			// When nothing is stored yet, an empty SaveState is used, which leaves every tutorial
			// incomplete.
			if (saveState == null)
			{
				saveState = new SaveState();
			}

			//
			foreach (TutorialType type in types)
			{
				type.isComplete = saveState.completed.Contains(type.id);
			}
			LoadComplete();
		}

		public override void Save()
		{
			storage.Set(STORAGE_KEY, saveState);
		}

		public void SetComplete(TutorialType type, bool save = true)
		{
			type.isComplete = true;
			// The Contains check prevents duplicate ids and skips the save when nothing changed.
			if (!saveState.completed.Contains(type.id))
			{
				saveState.completed.Add(type.id);
				if (save) Save();
			}
		}

		public void Reset(TutorialType tutorial)
		{
			tutorial.Reset();
			// The id is removed only in memory; storage keeps it until the next Save.
			saveState.completed.Remove(tutorial.id);
		}

		public void SetAllComplete()
		{
			// Starts from a fresh SaveState, so stored ids that do not belong to any type in the
			// list are dropped.
			saveState = new SaveState();
			foreach (TutorialType type in types)
			{
				type.isComplete = true;
				saveState.completed.Add(type.id);
			}
			Save();
		}
		#endregion
	}
}
