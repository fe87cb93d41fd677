/*
 * Teaches tower level-up during a match. Step 0 watches builds, sales and resource changes. It
 * tracks the lowest first-level-up cost among built towers and its foundation, and advances once
 * resources reach that cost. Later steps slow the game and focus on that foundation with only it
 * enabled. They lock the circle menu on its first item until it is selected, top up resources by
 * the cost, and turn the trigger tap into a press of that item's button before completing. Exit
 * removes the step-0 listeners, hides the spotlight and sets gameplay speed back to 1.
 */
using DG.Tweening;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;
namespace App
{
    public class LevelUpTutorial : BaseGameTutorial
    {
        /// <summary>
        /// Foundation whose tower has the lowest first level-up cost; written only by
        /// GetCheapestLevelUp.
        /// </summary>
        TowerFoundation cheapestFoundation;
        /// <summary>
        /// Makes CheckCondition call Next at most once.
        /// </summary>
        bool setupDone;
        bool resourcesGiven;
        /// <summary>
        /// Stays at Infinity until a tower is built, so no amount of resources can pass
        /// CheckCondition before that.
        /// </summary>
        float cheapestLevelUp = Mathf.Infinity;

        #region First Level Up

        void Step_tower_level_up_0()
        {
            gameplay.onBuildTower.AddListener(OnTowerBuild);
            gameplay.onSellTower.AddListener(OnTowerRemove);
            gameplay.onResourcesUpdate.AddListener(OnResourcesUpdate);
        }

        void OnTowerBuild(TowerType type)
        {
            cheapestLevelUp = GetCheapestLevelUp();
        }

        void OnTowerRemove(TowerType type)
        {
            cheapestLevelUp = GetCheapestLevelUp();
        }

        void OnResourcesUpdate(float resources, float before, float amount, Transform from)
        {
            CheckCondition(resources);
        }

        float GetCheapestLevelUp()
        {
            // Compares levelUpgraders[0].cost over foundations that hold a tower. For example,
            // costs of 40 and 25 return 25 and keep the second foundation. With no tower it
            // returns Infinity, and cheapestFoundation keeps its previous value.
            float cheapest = Mathf.Infinity;
            foreach (var foundation in gameplay.foundations)
            {
                if (foundation.tower != null && foundation.tower.type.levelUpgraders[0].cost < cheapest)
                {
                    cheapestFoundation = foundation;
                    cheapest = foundation.tower.type.levelUpgraders[0].cost;
                }
            }
            return cheapest;
        }

        void CheckCondition(float resources)
        {
            if (setupDone)
                return;

            // The cost is recomputed only on build or sale, and each resource change is compared
            // against it. For example, a cost of 25 with resources going from 20 to 30 passes here
            // once.
            if (resources >= cheapestLevelUp)
            {
                setupDone = true;
                Next();
            }
        }

        void Step_tower_level_up_1()
        {
            gameplay.onBuildTower.RemoveListener(OnTowerBuild);
            gameplay.onResourcesUpdate.RemoveListener(OnResourcesUpdate);
            gameplay.onSellTower.RemoveListener(OnTowerRemove);

            // Speed controls are disabled and gameplay speed is set to 0.1 until step 6 and Exit
            // restore them.
            hud.speed.SetEnabled(false);
            gameplay.speed.Set(0.1f, 2f);
        }

        void Step_tower_level_up_2()
        {
            SetWorldFocus(cheapestFoundation.transform, null, 0.4f);
            // All foundations are disabled and only the cheapest one is re-enabled for this step.
            EnableFoundations(false);
            cheapestFoundation.enabled = true;
            hud.interactivity.Enable(true);
            hud.circleMenu.onShow.AddListener(OnCircleMenu);
        }

        void OnCircleMenu()
        {
            hud.circleMenu.onShow.RemoveListener(OnCircleMenu);
            Next();
        }

        void Step_tower_level_up_3()
        {
            hud.interactivity.Enable(false);
            var item = hud.circleMenu.items[0];
            var floater = item.gameObject.AddComponent<SineFloater>();
            floater.position = false;

            // The menu stays locked on its first item until step 6 unlocks it.
            hud.circleMenu.Lock(item);
            item.onSelect.AddListener(OnLevelUpSelected);

            scene.Spotlight2D(item.transform);

        }

        void OnLevelUpSelected(CircleItem item)
        {
            item.onSelect.RemoveListener(OnLevelUpSelected);
            Next();
        }

        void Step_tower_level_up_4()
        {
            scene.Spotlight2D(hud.unitInfo.transform, 1.5f);
        }

        void Step_tower_level_up_5()
        {
            scene.Spotlight2D(hud.resources.resources.transform);
            // This delayed call and the direct call in step 6 both reach GiveResources.
            Delay.DelayCallTo(GiveResources, 1.75f, hud.transform);
        }

        void GiveResources()
        {
            // Whichever of the two calls comes first adds the resources; the flag makes the other
            // do nothing.
            if (resourcesGiven)
                return;

            // Adds the cheapest cost, truncated to an int: a cost of 25 adds 25.
            gameplay.UpdateResources((int)cheapestLevelUp, scene.dialog.character.transform);
            resourcesGiven = true;
        }

        void Step_tower_level_up_6()
        {
            GiveResources();

            var item = hud.circleMenu.items[0];
            scene.Spotlight2D(item.transform);
            // The menu, speed controls, input and foundations are all restored before the final
            // tap.
            hud.circleMenu.UnLock();

            hud.speed.SetEnabled(true);
            hud.interactivity.Enable(true);
            EnableFoundations(true);

            scene.SetTrigger(scene.trigger_box, OnLevelUpConfirm, item.transform);
        }

        void OnLevelUpConfirm()
        {
            var button = hud.circleMenu.items[0].button;
            button.onClick.Invoke();
            Complete(true);
        }
        #endregion

        public override void Exit()
        {
            if (gameplay != null)
            {
                // Removed here as well, because an exit before step 1 would leave them attached;
                // removing a listener that is not attached does nothing.
                gameplay.onBuildTower.RemoveListener(OnTowerBuild);
                gameplay.onSellTower.RemoveListener(OnTowerRemove);
                gameplay.onResourcesUpdate.RemoveListener(OnResourcesUpdate);
            }

            if (scene != null)
                scene.HideSpotlight();

            if (gameplay != null)
                gameplay.speed.Set(1, 0.5f);

            base.Exit();
        }
    }
}
