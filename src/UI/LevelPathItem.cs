/*
 * A dot on the level path that gets a random spin when it wakes. Init records its level index,
 * then either pops it in from near-zero scale over 0.3 s or shows it at full size at once. Either
 * way it raises onComplete with the index, progress, itself and the animated flag.
 */
using LorvaTor;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace UI
{
    public class LevelPathItem : MonoBehaviour
    {
        public class ItemEvent : UnityEvent<int, float, LevelPathItem, bool> {}

        [ReadOnly]
        public int levelIndex;

        public ItemEvent onComplete = new ItemEvent();

        void Awake()
        {
            transform.localRotation = Quaternion.Euler(Vector3.forward * Random.Range(0f, 360f));
        }

        public void Init(int levelIndex, float progress, bool animated)
        {
            this.levelIndex = levelIndex;

            if (animated)
            {
                transform.localScale = Vector3.one * 0.01f;
                // When animated, onComplete fires only after the scale tween ends; otherwise it
                // fires synchronously inside Init.
                transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    OnComplete(levelIndex, progress, animated);
                });
            }
            else
            {
                transform.localScale = Vector3.one;
                OnComplete(levelIndex, progress, animated);
            }


        }

        public void OnComplete(int levelIndex, float progress, bool animated)
        {
            onComplete.Invoke(levelIndex, progress, this, animated);
        }
    }
}
