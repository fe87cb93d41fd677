/*
 * Each click flips fast and sets gameplay's speed to fastScale (default 2) or 1.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    // The button that plays the level at normal or fast speed; tutorials lock it
    public class HudSpeed : MonoBehaviour
    {
        public Button button;
        [Tooltip("Time scale of the fast speed")]
        public float fastScale = 2;
        [ReadOnly]
        public bool fast;

        [Inject(true)]
        Gameplay gameplay;

        void Start()
        {
            Injector.Inject(this);
            button.onClick.AddListener(Toggle);
        }

        /// <summary>
        /// Disabling only blocks the button; the current speed stays.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            button.interactable = enabled;
        }

        void Toggle()
        {
            fast = !fast;
            gameplay.speed.Set(fast ? fastScale : 1, 0.3f);
        }
    }
}
