/*
 * Fills the mission reward display. SetReward first hides the soft, hard and pack images and the
 * value text, then shows only what the reward category needs, leaving everything hidden for a null
 * reward or any other category.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    public class WinMissionReward : MonoBehaviour {

        public Image softImage;
        public Image hardImage;
        public Image packImage;
        public Text value;

        public void SetReward(App.GameReward reward) {
            softImage.gameObject.SetActive(false);
            hardImage.gameObject.SetActive(false);
            packImage.gameObject.SetActive(false);
            value.gameObject.SetActive(false);

            if (reward == null)
                return;

            switch (reward.category) {
                case App.GameReward.Categories.pack:
                    packImage.sprite = reward.pack.icon;
                    packImage.gameObject.SetActive(true);
                    // activeInHierarchy stays false after SetActive(true) when an ancestor is
                    // inactive, so the direct parent is switched on too.
                    if (!packImage.gameObject.activeInHierarchy) { packImage.transform.parent.gameObject.SetActive(true); }
                    break;
                case App.GameReward.Categories.soft:
                case App.GameReward.Categories.hard:
                    if (reward.category == App.GameReward.Categories.hard) {
                        hardImage.gameObject.SetActive(true);
                    }
                    if (reward.category == App.GameReward.Categories.soft) {
                        softImage.gameObject.SetActive(true);
                    }
                    value.gameObject.SetActive(true);
                    // Currency rewards show their amount followed by x, so a value of 3 displays
                    // as "3x".
                    value.text = reward.value + "x";
                    break;
            }
        }

    }
}
