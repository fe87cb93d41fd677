/*
 * Wraps the current Save, raising onSaveLoaded when it is replaced and onSaveUpdated on every Set.
 * Clear swaps in an empty Save and raises both events. current must be set before Get or Set are
 * called.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorvaTor {
  public class SaveManager : MonoBehaviour {
    public Save current;

    [HideInInspector]
    public UnityEvent onSaveLoaded = new UnityEvent();
    [HideInInspector]
    public UnityEvent onSaveUpdated = new UnityEvent();

    public void LoadSave(Save save) {
      current = save;
      onSaveLoaded.Invoke();
    }

    public T Get<T>(string key) {
      return current.Get<T>(key);
    }

    public void Set(string key, object value) {
      current.Set(key, value);
      onSaveUpdated.Invoke();
    }

    public void Set<T>(string key, T value) {
      Set(key, (object)value);
    }

    public void Clear() {
      LoadSave(new Save());
      onSaveUpdated.Invoke();
    }
  }
}
