/*
 * Base class for a scene's root controller. It names itself after its GameObject unless sceneName
 * is already set, ensures it has a Visibility component, and asks Scenes to unload the scene once
 * Visibility reports hiding complete. The Scenes reference is injected in Start, so it must be
 * bound by then.
 */
using System.Collections.Generic;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorvaTor {
  public class SceneController : MonoBehaviour {

    [Header("Scene Controller")]

    [Tooltip("Flag that this scene must perform operations before hiding preloader. To hide preloader call CompleteOperations()")]
    public bool hasOperations;

    [HideInInspector]
    [Inject]
    public Scenes scenes;

    [HideInInspector]
    public Scene scene;
    [HideInInspector]
    public string sceneName;
    [HideInInspector]
    public Visibility visibility;
    [Tooltip("Scene will unload itself when OnHideComplete() is called")]
    public bool unloadWhenHidden = true;

    [HideInInspector]
    public UnityEvent onOperationsComplete = new UnityEvent();

    protected virtual void Awake() {
      if (string.IsNullOrEmpty(sceneName)) {
        sceneName = name;
      }

      if (visibility == null) {
        visibility = gameObject.AddComponent<Visibility>();
      }

      visibility.onHideComplete += OnHideComplete;
    }

    protected virtual void Start() {
      Injector.Inject(this);
    }

    protected virtual void OnHideComplete() {
      if (unloadWhenHidden) {
        if (string.IsNullOrEmpty(sceneName)) {
          Debug.LogError("Scene name is empty for " + gameObject.name);
          return;
        }

        // Remove unloads the scene through SceneManager and also drops its entry from
        // Scenes.loadedScenes.
        scenes.Remove(sceneName);
      }
    }

    protected virtual void OnDestroy() {
      scenes = null;
    }

    public void CompleteOperations() {
      hasOperations = false;
      // Listeners on onOperationsComplete are notified after hasOperations is already cleared, so
      // they read it as false.
      onOperationsComplete.Invoke();
    }

    public virtual void Escape() {

    }
  }
}
