using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace App
{
    // A short message that pops beside what the player touched, then fades
    public class TextCallout : MonoBehaviour
    {
        public enum Type
        {
            missing_resources,
            tower_unsellable
        }

        public Localize text;
        public CanvasGroup group;
        [Tooltip("Seconds the message stays")]
        public float duration = 1.5f;

        void Awake()
        {
            group.alpha = 0;
        }

        // Term "hud_" + type
        public void Show(Type type, Transform at)
        {
            text.SetTerm("hud_" + type);
            transform.position = at.position;
            group.DOKill();
            group.alpha = 1;
            group.DOFade(0, 0.3f).SetDelay(duration);
        }
    }
}
