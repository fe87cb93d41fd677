/*
 * A scene that counts down duration seconds and shows the rounded remainder. At zero it fires
 * onComplete and removes itself; the close button fires onDismiss instead.
 */
namespace App {
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

    public class TapjoyFakeContent : SceneController {
    
        public const string SCENE = "TapjoyFakeContent";

        public Text text = null;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onDismiss = new UnityEvent();
        public float duration = 3f;

        public void OnButtonClose() {

            onDismiss.Invoke();

            Remove();
        }
    
        private void Update () {
            // Unscaled time keeps the countdown running while Time.timeScale is zero.
            duration -= Time.unscaledDeltaTime;
            text.text = Mathf.RoundToInt(duration).ToString();
            if ( duration <= 0 ) {
                // A large value keeps the block from firing again on later frames.
                duration = 10000;
                onComplete.Invoke();
                Remove();
            }
        }

        private void Remove() {
            scenes.Remove(SCENE);
        }

    }

}
