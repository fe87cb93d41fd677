/*
 * Animated 3D arrow that points at a world target. Show activates it at the target position plus
 * an offset, tweens the container and model in, and after one second starts endless model loops.
 * Hide shrinks and lifts the container, then kills the remaining tweens and deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
    public class TutorialArrow : MonoBehaviour
    {
        public Transform container;
        public Transform model;

        float modelY;

        float slideDistance = 5;

        void Awake()
        {
            // The model's rest height is captured before any tween, so bobbing is measured from
            // it; the arrow stays hidden until Show.
            modelY = model.localPosition.y;
            gameObject.SetActive(false);
        }

        public void Show(Transform target, Vector3 rotation, Vector3 offset)
        {
            gameObject.SetActive(true);

            // Each group of tweens is killed before new ones start, so repeated Show calls restart
            // cleanly instead of stacking.
            transform.DOKill();
            transform.position = target.position + offset;
            transform.DOLocalRotate(rotation, 2).SetEase(Ease.OutQuint);

            container.DOKill();
            container.localScale = Vector3.zero;
            container.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            // Starts 5 units above and settles to zero over 2 seconds.
            container.localPosition = new Vector3(0, slideDistance, 0);
            container.DOLocalMove(Vector3.zero, 2).SetEase(Ease.OutQuint);
            // FastBeyond360 spins the full 540 degrees, one and a half turns, instead of taking
            // the shortest path.
            container.DOLocalRotate(new Vector3(0, 540, 0), 1.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint);

            model.DOKill();
            model.localRotation = Quaternion.Euler(0, -10, 0);
            model.localPosition = new Vector3(0, modelY, 0);
            model.DOScale(new Vector3(1, 1, 0.8f), 0.9f).SetEase(Ease.OutElastic);

            Animations.DelayCallTo(StartModelAnim, 1f, transform);
        }

        void StartModelAnim()
        {
            // Loops run forever in yoyo mode; the model bobs between modelY and modelY + 1.
            model.DOLocalRotate(new Vector3(0, 10, 0), 3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            model.DOLocalMoveY(modelY + 1, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            model.DOScale(new Vector3(1, 1, 1), 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }

        public void Hide()
        {
            var time = 0.4f;
            container.DOKill();
            container.DOLocalMove(new Vector3(0, slideDistance, 0), time).SetEase(Ease.InQuint);
            // Deactivation waits for this 0.4 second scale-down to finish.
            container.DOScale(0, time).SetEase(Ease.InQuint).OnComplete(OnHideComplete);
            container.DOLocalRotate(new Vector3(0, 0, 0), time, RotateMode.FastBeyond360).SetEase(Ease.InQuint);
        }

        void OnHideComplete()
        {
            // The model loops are endless and must be killed, or they keep running on the hidden
            // object.
            model.DOKill();
            transform.DOKill();
            gameObject.SetActive(false);
        }
    }
}
