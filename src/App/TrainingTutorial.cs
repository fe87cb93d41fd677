/*
 * Scripted first-play tutorial. InitGameplay prepares the match with easy difficulty, a refilled
 * tower loadout that is saved unless temporary, and resources for almost two first towers. It also
 * makes the loadout temporary with no heroes and turns off camera zoom. Enter disables input,
 * speed controls, the first wave indicator and every foundation, and finds two foundations by
 * name. The steps then walk through building on the first foundation, starting the first wave, the
 * first enemy death and saving for a second tower. OnStepsComplete cuts time scale and focuses the
 * second foundation.
 */
using DG.Tweening;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    public class TrainingTutorial : BaseGameTutorial
    {
        TowerFoundation foundation, foundation2;
        WaveIndicator indicator;
        LaneNode firstInput;
        TowerType tower;

        static public void InitGameplay(Gameplay gameplay)
        {
            gameplay.data.difficulty = Level.Difficulty.easy;
            gameplay.workshop.UpdateStates();

            gameplay.loadout.towers.Fill(null);
            if (!gameplay.loadout.IsTemporary())
                gameplay.loadout.Save();

            // Example: a first tower priced 50 asks for 99, one short of two towers. Resources are
            // only raised here and never lowered.
            var requestedResources = gameplay.loadout.towers[0].price * 2 - 1;
            if (gameplay.resources < requestedResources)
                gameplay.resources = requestedResources;

            // Made temporary after the save check above, so that check sees the loadout's earlier
            // state.
            gameplay.loadout.SetTemporary();
            gameplay.loadout.heroes.Set(null);;

            gameplay.gameCamera.GetComponent<CameraGestures>().zoomEnabled = false;
        }

        public override void Enter()
        {
            exitDelay = 3f;
            hud.interactivity.Enable(false);
            indicator = hud.waveIndicators.indicators[0];
            indicator.enabled = false;
            firstInput = hud.waveIndicators.indicators[0].input.lane.input;
            tower = loadout.towers[0];

            hud.speed.SetEnabled(false);

            // Every foundation starts disabled; the two with these exact object names are kept for
            // the build step and the final focus.
            foreach (var foundation in gameplay.foundations)
            {
                foundation.enabled = false;
                if (foundation.gameObject.name == "TowerFoundation1")
                    this.foundation = foundation;

                if (foundation.gameObject.name == "TowerFoundation2")
                    this.foundation2 = foundation;
            }

            base.Enter();

            EnterComplete();
        }

        void Step_welcome()
        {
            EnableFoundations(false);
        }

        void Step_welcome_1()
        {
            SetWorldFocus(scene.waveInputAnchor, scene.lights.waveLight);
        }

        void Step_welcome_2()
        {
            scene.HideSpotlight();
        }

        void Step_foundations()
        {
            SetWorldFocus(foundation.transform, scene.lights.towerLight);

            hud.interactivity.Enable(true);
            hud.circleMenu.onShow.AddListener(OnCircleMenu);

            // Only this foundation is re-enabled for the build step.
            foundation.enabled = true;

            scene.arrow.Show(foundation.transform, new Vector3(333.03f, 8.75f, 11), Vector3.zero);
        }

        void OnCircleMenu()
        {
            scene.arrow.Hide();
            scene.HideSpotlight();
            hud.circleMenu.onShow.RemoveListener(OnCircleMenu);

            Next();
        }

        void Step_tower_1()
        {
            var item = hud.circleMenu.items[0];
            var floater = item.gameObject.AddComponent<SineFloater>();
            floater.position = false;

            // The menu is locked on the first item, and the lock is lifted only in OnBuildTower
            // once a tower is actually built.
            hud.circleMenu.Lock(item);
            item.onSelect.AddListener(OnTowerSelected);
            scene.Spotlight2D(item.transform);
        }

        void OnTowerSelected(CircleItem item)
        {
            Next();
        }

        void Step_tower_2()
        {
            gameplay.onBuildTower.AddListener(OnBuildTower);
        }

        void OnBuildTower(TowerType towerType)
        {
            hud.circleMenu.isLocked = false;
            hud.circleMenu.Hide();
            gameplay.onBuildTower.RemoveListener(OnBuildTower);
            Next();
            scene.HideSpotlight();
        }

        void Step_start_waves_1()
        {
            SetWorldFocus(null);
            scene.HideSpotlight();
        }

        void Step_start_waves_2()
        {
            SetWorldFocus(firstInput.transform, scene.lights.waveLight);
            indicator.enabled = true;
            indicator.onSelect.AddListener(OnWaveIndicatorSelected);
        }

        void OnWaveIndicatorSelected(WaveIndicator indicator)
        {
            // The indicator stays locked from its first selection until the wave starts in
            // OnWaveStart.
            indicator.isLocked = true;
            indicator.onSelect.RemoveListener(OnWaveIndicatorSelected);
            Next();
        }

        void Step_start_waves_3()
        {
            gameplay.waveSpawner.onWaveStart.AddListener(OnWaveStart);
        }

        void OnWaveStart(Wave wave)
        {
            gameplay.waveSpawner.onWaveStart.RemoveListener(OnWaveStart);

            SetWorldFocus(null);
            scene.HideSpotlight();
            Complete(false);
            indicator.isLocked = false;
            Next();

            hud.speed.SetEnabled(true); // Unlock Normal Speed
        }

        void Step_resources_pickup()
        {
            hud.speed.SetEnabled(false);

            gameplay.onEnemyDeath.AddListener(OnEnemyDeath);
        }

        void OnEnemyDeath(Health health, Transform from)
        {
            hud.speed.SetEnabled(false);
            // The step's dialog appears at the first enemy death, and the view focuses on where
            // that enemy died.
            ShowStepDialog(currentStep);
            SetWorldFocus(health.transform.position);

            gameplay.onEnemyDeath.RemoveListener(OnEnemyDeath);
            gameplay.onResourcesUpdate.AddListener(OnResources);
        }

        void OnResources(float value, float before, float change, Transform from = null)
        {
            // Example: with a tower price of 50, resources of 40 return early; at 50 or more the
            // focus clears, the tutorial advances and the listener is removed.
            if (gameplay.resources < tower.price)
                return;

            SetWorldFocus(null);
            Next();

            gameplay.onResourcesUpdate.RemoveListener(OnResources);
        }

        void Step_second_tower()
        {
            EnableFoundations(true);
            hud.speed.SetEnabled(true);

            scene.Spotlight2D(hud.resources.transform).SetEase(Ease.InOutQuint);

            // Gameplay speed is set to 0 here, and OnStepsComplete sets it back to 1.
            gameplay.speed.Set(0, 2f);
        }

        protected override void OnStepsComplete()
        {
            // Time.timeScale 0.01 runs Unity's scaled time at one hundredth of normal while
            // gameplay speed returns to 1.
            Time.timeScale = 0.01f;
            gameplay.speed.Set(1, 0.5f);

            SetWorldFocus(foundation2.transform).SetEase(Ease.InOutQuint);
            Delay.DelayCallTo(() => scene.HideSpotlight(), 1.5f, scene.transform);
            base.OnStepsComplete();
        }
    }
}
