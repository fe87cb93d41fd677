/*
 * Tracks scene loading on top of SceneManager. Change and Push go through Load, which creates a
 * ScenePromise child object and records it by name in loadingScenes; each completed SceneResult is
 * added to loadedScenes. With a preloader scene, the preloader is pushed first, and once it has
 * loaded, OnLoaderReady passes the target promise to an IPreloader on its roots before starting
 * the real load. Change is a single-mode load that clears loadedScenes; Push is additive and skips
 * scenes already present unless stacking is allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorvaTor {
	public class Scenes : MonoBehaviour {

    [Header("Events")]
    public ScenePromiseEvent onSceneLoading = new ScenePromiseEvent();
    public SceneResultEvent onSceneLoaded = new SceneResultEvent();

    public SceneEvent onScenePush = new SceneEvent();
    public SceneEvent onSceneRemoved = new SceneEvent();

    public class ScenePromiseEvent : UnityEvent<ScenePromise> { }
    public class SceneResultEvent : UnityEvent<SceneResult> { }
    public class SceneEvent : UnityEvent<string> { }

    public interface IPreloader {
      void Init(ScenePromise promise);
    }

    protected Dictionary<string, ScenePromise> loadingScenes = new Dictionary<string, ScenePromise>();
    protected Dictionary<string, string> preloaders = new Dictionary<string, string>();

    public List<SceneResult> loadedScenes = new List<SceneResult>();

    public ScenePromise Change(string sceneName, Action<SceneResult> OnComplete = null, string preloaderScene = null, object data = null) {
      var promise = Load(sceneName, data, false, preloaderScene);

      if (OnComplete != null)
        promise.onComplete += OnComplete;

      return promise;
    }

    public ScenePromise Push(string sceneName, Action<SceneResult> OnComplete = null, string preloaderScene = null, object data = null, bool allowStacking = false) {

      // An already loaded scene is not reloaded: OnComplete is called at once with a fresh result,
      // onScenePush is not raised, and null is returned, so callers must check before subscribing.
      if (HasInstance(sceneName) && !allowStacking) {
        if (OnComplete != null) OnComplete(new SceneResult(sceneName, GetByName(sceneName)));
        return null;
      }

      var promise = Load(sceneName, data, true, preloaderScene);

      if (OnComplete != null)
        promise.onComplete += OnComplete;

      onScenePush.Invoke(sceneName);
      return promise;
    }

    public void Remove(string sceneName) {
      var result = GetLoadedSceneByName(sceneName);
      if (result != null) loadedScenes.Remove(result);

      // Unloads through SceneManager even when no SceneResult was being tracked under that name.
      SceneManager.UnloadScene(sceneName);
      onSceneRemoved.Invoke(sceneName);
    }

    public bool HasInstance(string sceneName) {
      var count = SceneManager.sceneCount;
      while (count-- > 0) {
        if (SceneManager.GetSceneAt(count).name == sceneName) return true;
      }
      return false;
    }

    public Scene GetByName(string sceneName) {
      return SceneManager.GetSceneByName(sceneName);
    }

    public SceneResult GetLoadedSceneByName(string sceneName) {
      foreach (var loaded in loadedScenes) {
        if (loaded.sceneName == sceneName) return loaded;
      }
      return null;
    }

    public SceneResult GetLastLoaded() {
      if (loadedScenes.Count == 0) return null;
      return loadedScenes[loadedScenes.Count - 1];
    }

    private ScenePromise Load(string sceneName, object data, bool additive, string loadingScene) {

      if (!additive) {
        // A single-mode load replaces every scene, so the tracked list is reset before the new
        // load starts.
        loadedScenes.Clear();
      }

      var promiseObj = new GameObject(sceneName);
      var promise = promiseObj.AddComponent<ScenePromise>();
      promise.sceneName = sceneName;
      promise.additive = additive;
      promise.data = data;
      promise.transform.SetParent(transform);

      // Keeps only the newest promise per name in loadingScenes.
      if (loadingScenes.ContainsKey(sceneName)) {
        loadingScenes.Remove(sceneName);
      }

      loadingScenes.Add(sceneName, promise);
      promise.onComplete += OnPromiseComplete;
      promise.onStart += OnPromiseStarted;

      if (loadingScene == null) {
        promise.Load();
      }
      else {
        // Maps the preloader name to its target scene; Dictionary.Add throws if that preloader is
        // already waiting for another scene.
        preloaders.Add(loadingScene, sceneName);
        // The preloader goes through Push, so it loads additively. Its own OnPromiseComplete was
        // subscribed first, so it is already in loadedScenes when OnLoaderReady runs. If the
        // preloader is already loaded, OnLoaderReady is called immediately.
        Push(loadingScene, OnLoaderReady);
      }
      return promise;
    }

    protected void OnLoaderReady(SceneResult result) {

      var targetScene = preloaders[result.sceneName];
      var targetPromise = loadingScenes[targetScene];

      IPreloader loaderObject = null;

      var roots = result.scene.GetRootGameObjects();
      foreach (var o in roots) {
        
        // Every root visited before the preloader component is found, including the one that holds
        // it, is kept across scene changes; roots after it are not.
        DontDestroyOnLoad(o);

        loaderObject = o.GetComponent<IPreloader>();
        if (loaderObject != null) {
          loaderObject.Init(targetPromise);
          break;
        }
      }

      if (loaderObject == null) {
        Debug.LogError("No 'Scenes.IPreloader' found on preloader scene '" + result.sceneName + "' root objects!");
      }

      // The target load starts even when no IPreloader was found.
      targetPromise.Load();
    }

    protected void OnPromiseStarted(ScenePromise promise) {
      onSceneLoading.Invoke(promise);
    }

    protected void OnPromiseComplete(SceneResult result) {
      if (loadingScenes.ContainsKey(result.sceneName)) {
        loadingScenes.Remove(result.sceneName);
      }

      foreach (var lsc in preloaders.Keys) {
        if (preloaders[lsc] == result.sceneName) {
          // The break right after Remove stops enumerating Keys as soon as the dictionary changes;
          // only the first preloader pointing at this scene is cleared.
          preloaders.Remove(lsc);
          break;
        }
      }

      loadedScenes.Add(result);
      onSceneLoaded.Invoke(result);
    }

    public void SetActive(string sceneName, bool active, bool required = true) {
      var sc = GetByName(sceneName);

      // With required set to false, a scene that is not loaded is skipped silently; otherwise the
      // problem is logged. Only root objects are toggled.
      if (!sc.IsValid()) {
        if (!required) {
          return;
        }
        Debug.LogError("Scene '" + sceneName + "' is not loaded!");
        return;
      }

      var roots = sc.GetRootGameObjects();
      foreach (var o in roots) o.SetActive(active);
    }
  }
}
