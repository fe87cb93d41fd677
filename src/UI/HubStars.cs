/*
 * Shows the star count from the LevelSelect section; it fades in while that section is current and
 * fades out otherwise. After all sections load, it finds LevelSelect at its fixed index, reads the
 * total, and updates the text on each onStarSet; displayTotal adds a colored count over the total.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;
using DG.Tweening;

namespace UI
{
    public class HubStars : MonoBehaviour
    {
        public Text text;
        public CanvasGroup group;
        public bool displayTotal = false;
        private LevelSelect levelSelect;
        private Tweener animTween;
        private int totalStars;

        void Awake()
        {
            group.alpha = 0f;
        }

        void Start()
        {
            Injector.Inject(this);
            Hub.main.WhenAllSectionLoaded(Init);
            Hub.main.onSectionChange.AddListener(OnSectionChange);
        }

        void Init()
        {
            // The cast gives null if the section at that index is not a LevelSelect.
            levelSelect = Hub.main.GetSectionByIndex(LevelSelect.SECTION_INDEX) as LevelSelect;
            OnSectionChange(Hub.main.currentSection);

            totalStars = levelSelect.GetTotalStars();
            levelSelect.onStarSet.AddListener(SetValue);
            if (levelSelect.starSet)
                SetValue(levelSelect.GetCurrentStars(true));
        }

        void OnSectionChange(HubSection section)
        {
            if (section is LevelSelect)
                Show();
            else
                Hide();
        }

        void Show()
        {
            // The running fade is killed before the next one starts, so quick section switches
            // reverse the fade from its current alpha.
            if (animTween != null)
                animTween.Kill(false);

            animTween = group.DOFade(1, 0.5f);
        }

        void Hide()
        {
            if (animTween != null)
                animTween.Kill(false);

            animTween = group.DOFade(0, 0.5f);
        }

        void SetValue(int value)
        {
            Animations.feedback.Bloop(transform, 0.25f, 1.1f, 1f);
            
            // With displayTotal, 12 of 45 stars renders as a colored 12, a slash and 45.
            if (displayTotal)
                text.text = "<color=#8CF239FF>" + value + "</color>/" + totalStars;
            else
                text.text = value.ToString();
        }
    }
}
