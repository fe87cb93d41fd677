/*
 * Represents one pending scene load. Load starts the async SceneManager load, and Update polls it,
 * reporting progress. When the load is done, Update finds the loaded scene, wraps it in a
 * SceneResult, passes that to onComplete, and then destroys its own GameObject. SceneResult looks
 * for a SceneController among the scene's root objects and gives it the requested name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvaTor {
  public class ScenePromise : MonoBehaviour {

    public Action<ScenePromise> onStart;
    public Action<SceneResult> onComplete;
    public Action<float> onProgress;

    public bool additive = true;
    public string sceneName;
    public object data;

    public AsyncOperation loading;
    public SceneResult result;
    public Scene scene;

    private bool isLoading;

    void Start() {

    }

    /// <summary>
    /// Clearing the callbacks and the back-link lets the result outlive the promise without keeping
    /// it referenced.
    /// </summary>
    void OnDestroy() {
      onStart = null;
      onComplete = null;
      onProgress = null;

      if (result != null) {
        result.promise = null;
        result = null;
      }
    }

    public AsyncOperation Load() {

      loading = SceneManager.LoadSceneAsync(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
      if (loading == null) {
        Debug.LogError("The scene " + sceneName + " is not in the build settings.");
      }

      if (onStart != null) onStart(this);
      // Update does nothing until a load has actually started, so a scene missing from the build
      // leaves the promise idle and onComplete is not called.
      isLoading = loading != null;
      return loading;
    }

    void Update() {
      if (!isLoading) return;

      if (!loading.isDone) {
        if (onProgress != null) onProgress(loading.progress);
        return;
      }

      if (onProgress != null) onProgress(1);

      var loadedScene = SceneManager.GetSceneByName(sceneName);
      var count = SceneManager.sceneCount;
      // Scans the loaded scenes from last to first, so among scenes sharing a name the most
      // recently added one wins. If none matches, the loop ends on index 0 and the next line swaps
      // in an invalid default Scene.
      while (count-- > 0) {
        loadedScene = SceneManager.GetSceneAt(count);
        if (loadedScene.name == sceneName) break;
      }
      if (loadedScene.name != sceneName) loadedScene = default(Scene);

      result = new SceneResult(sceneName, loadedScene);
      result.promise = this;
      if (onComplete != null) onComplete(result);
      Destroy(gameObject);
      // Destroy is deferred, so clearing isLoading stops this branch from running again before the
      // object is gone.
      isLoading = false;
    }
  }

  public class SceneResult {
    public string sceneName;
    public Scene scene;
    public SceneController controller;
    public ScenePromise promise;

    public SceneResult(string sceneName, Scene scene) {
      this.sceneName = sceneName;
      this.scene = scene;
      if (scene.IsValid()) {
        var roots = scene.GetRootGameObjects();
        SceneController cont = null;
        foreach (var o in roots) {
          cont = o.GetComponent<SceneController>();
          if (cont != null) {
            controller = cont;
            // Only the first root with a SceneController is used, and its sceneName is overwritten
            // with the requested name.
            cont.sceneName = sceneName;
            break;
          }
        }
      }
      else {
        Debug.LogWarning("Scene was removed when loaded: '" + sceneName + "'. Was Time scale zero?");
      }
    }
  }
}
