/*
 * Guides the first level selection. It spotlights the first level button of the current map with
 * the centre darkened, fades a demo overlay in and then out, scrolls the map to the button and
 * turns the trigger tap into a press of that button. It then waits for the next scene load, keeps
 * that scene's controller as the loadout scene and calls Next. The last step spotlights the
 * loadout's play button and hides the spotlight one second later.
 */
using DG.Tweening;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.Video;

namespace App
{
    public class LevelSelectTutorial : BaseHubTutorial
    {
        LevelSelectButton button;
        LevelSelect levelSelect;
        LoadoutScene loadout;

        void Step_level_select_1()
        {
            levelSelect = hub.GetSectionByIndex(HubHome.Section.LevelSelect) as LevelSelect;
            button = levelSelect.GetCurrentMap().levels[0].levelButton;
            scene.Spotlight2D(button.transform);
            scene.spot.DarkenCenter(true);
        }

        void Step_level_select_2()
        {
            // Alpha is zeroed before activation, so the one-second fade starts from fully
            // transparent.
            scene.levelSelectDemo.alpha = 0;
            scene.levelSelectDemo.gameObject.SetActive(true);
            scene.levelSelectDemo.DOFade(1, 1);
        }

        void Step_level_select_3()
        {
            // The overlay is deactivated only after its half-second fade-out ends.
            scene.levelSelectDemo.DOFade(0, 0.5f).OnComplete(()=> { scene.levelSelectDemo.gameObject.SetActive(false); });
            scene.spot.ClearCenter();
            scene.SetTrigger(scene.trigger_box, OnSelectLevel, button.transform);
            levelSelect.GetCurrentMap().mapScroll.ScrollTo(button.GetComponent<RectTransform>());
        }

        void OnSelectLevel()
        {
            button.button.onClick.Invoke();
            scene.trigger_box.gameObject.SetActive(false);
            scenes.onSceneLoaded.AddListener(OnSceneLoaded);
            scene.spot.DarkenCenter(false);
        }

        void OnSceneLoaded(SceneResult result)
        {
            scenes.onSceneLoaded.RemoveListener(OnSceneLoaded);
            loadout = result.controller as LoadoutScene;
            Next();
        }

        /// <summary>
        /// Has no actions of its own; it only holds its place in the step order.
        /// </summary>
        void Step_loadout_1()
        {
        }

        void Step_loadout_2()
        {
            scene.spot.ClearCenter();
            scene.Spotlight2D(loadout.playButton.transform);
            Delay.DelayCallTo(() =>
            {
                scene.HideSpotlight();
            }, 1f, scene.transform);
        }
    }
}
