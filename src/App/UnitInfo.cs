/*
 * Panel that shows the icon and stats of the selected unit, sliding in and out through
 * Visibility's show and hide transitions. Show with a new unit stores it and runs hide-then-show.
 * HideTransition finishes at once while a unit is set, so only Hide, which clears the unit first,
 * plays the slide-out and clears the stats. ShowUpgrade and HideUpgrade move the panel up and back
 * around the rest position cached in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    [RequireComponent(typeof(Visibility))]
    public class UnitInfo : MonoBehaviour
    {
        public Image icon;
        public Image bg;
        public UnitStats stats;
        [ReadOnly] public Transform unitInstance;
        [ReadOnly] public UnitType type;
        public Transform upgradePreview;
        RectTransform rectTransform;
        Visibility visibility;
        Vector2 anchor;
        Vector2 slideOffset = new Vector2(0, -30);
        const float previewOffsetY = 30f;

        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            // anchor is the rest position that every slide returns to.
            anchor = rectTransform.anchoredPosition;
            visibility = GetComponent<Visibility>();
            visibility.SetTransitions(ShowTransition, HideTransition);
        }

        private void OnDestroy()
        {
            UI.AnimationHelper.ClearAnchor(rectTransform);
            upgradePreview = null;
        }

        public void Show(Transform unit)
        {
            if (unitInstance == unit) // Do not reload data, only enable
            {
                visibility.Show();
                return;
            }

            unitInstance = unit;
            visibility.HideAndShow();
            HideTooltip();
        }

        public void Hide()
        {
            // Clearing the unit first makes HideTransition play the full slide-out instead of
            // completing at once.
            unitInstance = null;

            visibility.Hide();
            visibility.onHideComplete = null;
            HideTooltip();
        }

        void HideTooltip()
        {
            if (UI.TooltipArea.current != null)
            {
                UI.TooltipArea.current.Hide(false);
            }
        }

        public Transform ShowUpgrade() // null when no unit is shown
        {
            rectTransform.DOKill();
            // Lifts the panel 30 units above its rest position during the preview; DOKill first
            // stops any slide that is still running.
            rectTransform.DOAnchorPos(anchor + new Vector2(0, previewOffsetY), 0.3f).SetEase(Ease.OutBack);

            upgradePreview = stats.PreviewUpgrade();
            return upgradePreview;
        }

        public void HideUpgrade()
        {
            // Does nothing while the panel is hidden or before Start has run.
            if (visibility == null || !visibility.isVisible)
            {
                return;
            }

            rectTransform.DOKill();
            rectTransform.DOAnchorPos(anchor, 0.3f).SetEase(Ease.InOutQuint);
        }

        public void UpgradeConfirmed()
        {
            Hide();
        }

        void ShowTransition(Action onComplete)
        {
            rectTransform.DOKill();
            rectTransform.DOAnchorPos(anchor, 0.1f).SetEase(Ease.OutQuint);

            type = UnitHelper.GetUnitType(unitInstance);

            icon.sprite = type.icon;
            stats.Show(unitInstance);

            var layoutGroup = stats.GetComponent<GridLayoutGroup>();
            // Width fits the shown stat cells plus fixed room: 4 stats with cell width 100 and
            // spacing 10 give 4*110 - 10 + 160 = 590.
            float bgWidth = (stats.displayedCount) * (layoutGroup.cellSize.x + layoutGroup.spacing.x) -
            layoutGroup.spacing.x + 160;
            bg.rectTransform.sizeDelta = new Vector2(bgWidth, bg.rectTransform.sizeDelta.y);
            UI.AnimationHelper.ResetAnchor(rectTransform);

            // Completion is reported through visibility.ShowComplete when the slide-in ends.
            UI.Animations.slide.SlideIn(rectTransform, slideOffset, 0.6f, Ease.OutQuint, 0, 1f)
            .OnComplete(() =>
            {
                visibility.ShowComplete();
            });
        }

        void HideTransition(Action onComplete)
        {
            if (unitInstance != null) //another unit is about to be shown
            {
                visibility.HideComplete();
                return;
            }

            // Stats are cleared only after the slide-out ends, so the panel does not empty while
            // it is still visible.
            UI.Animations.slide.SlideOut(rectTransform, slideOffset, 0.3f, Ease.InCubic, 0, 0f)
            .OnComplete(() =>
            {
                stats.Clear();
                visibility.HideComplete();
            });
        }
    }
}
