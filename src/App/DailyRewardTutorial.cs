/*
 * Teaches the player to claim the daily reward. Step 0 waits until all hub sections are loaded and
 * the current level-select map has finished setup, then calls Next one second later. Step 1
 * spotlights the reward and turns the trigger tap into Complete(false), a press of the reward's
 * button, and hiding of the overlay, spotlight and dialog. The reward's completion event then
 * calls Next, and Step_dailyReward_3 removes that listener and spotlights the reward again.
 */
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    public class DailyRewardTutorial : BaseHubTutorial
    {
        LevelSelect levelSelect;
        DailyReward dailyReward;

        void Step_dailyReward_0()
        {
            dailyReward = hub.dailyRewards;
            hub.WhenAllSectionLoaded(OnAllSectionLoaded);
        }

        void OnAllSectionLoaded()
        {
            levelSelect = hub.GetSectionByIndex(HubHome.Section.LevelSelect) as LevelSelect;
            var map = levelSelect.GetCurrentMap();
            if (map.setupDone)
            {
                OnSetupComplete();
            }
            else
            {
                map.onSetupComplete.AddListener(OnSetupComplete);
            }
        }

        void OnSetupComplete()
        {
            // When the map was already set up, OnSetupComplete was called directly and this
            // removal has nothing to remove.
            levelSelect.GetCurrentMap().onSetupComplete.RemoveListener(OnSetupComplete);
            Delay.DelayCallTo(Next, 1f, scene.transform);
        }

        void Step_dailyReward_1()
        {
            scene.Spotlight2D(dailyReward.transform);
            scene.SetTrigger(scene.trigger_box, OnDailyRewardClick, dailyReward.transform);
        }

        void OnDailyRewardClick()
        {
            Complete(false);
            scene.overlayButton.gameObject.SetActive(false);
            dailyReward.button.onClick.Invoke();
            scene.HideSpotlight();
            dialog.Hide();
            dailyReward.onComplete.AddListener(Next);
        }

        void Step_dailyReward_3()
        {
            dailyReward.onComplete.RemoveListener(Next);
            scene.Spotlight2D(dailyReward.transform);
        }
    }
}
