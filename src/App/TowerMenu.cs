/*
 * Builds the radial menu shown when a tower foundation is tapped: an empty foundation gets one
 * build item per loadout slot, and an occupied one gets upgrade and sell items. Show picks the
 * branch, wires OnCircleMenuHide to the menu's hide and clear events and centres the camera; that
 * handler unhooks itself, cancels any tower preview and hides the range ring. Selecting an item
 * previews it (a preview tower, upgraded stats or the sell sound), and confirming it calls into
 * Gameplay, with a callout on failure. The one range ring instance is created in Start and reused
 * for every preview.
 */
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class TowerMenu : MonoBehaviour
    {
        public CircleMenu circleMenu;
        public Sprite iconSell;
        public Sprite iconUpgrade;
        [Header("VFX")] public RangeVFX rangeVFXPrefab;
        public UI.Vfx selectVFX;
        [Header("Audio")]
        public AudioClip selectSellSound;
        /// <summary>
        /// These fields are filled by Injector.Inject in Start, so none of them can be used before
        /// Start runs.
        /// </summary>
        [Inject(false)] Hud hud;
        [Inject(false)] Gameplay gameplay;
        [Inject(false)] Loadout loadout;
        [Inject(false)] Sound.GameSound gameSound;
        [Inject(false)] Workshop workshop;
        Vector2 viewportEdgeAutoCenter = new Vector2(0.15f, 0.17f);

        /// <summary>
        /// Created once from the prefab in Start, then moved, resized or hidden for each selection
        /// instead of being instantiated again.
        /// </summary>
        RangeVFX rangeVFX;
        /// <summary>
        /// Foundation the open menu belongs to; OnCircleMenuHide resets it to null when the menu
        /// closes.
        /// </summary>
        TowerFoundation current;
        /// <summary>
        /// Foundation holding a preview tower spawned by selecting a build item; it is cancelled
        /// when another item is selected or the menu closes.
        /// </summary>
        TowerFoundation currentPreview;

        private void Start()
        {
            Injector.Inject(this);

            rangeVFX = Instantiate(rangeVFXPrefab);
            HideRangeVFX();
        }

        public void Show(TowerFoundation towerFoundation)
        {
            // Tapping the foundation whose menu is already open does nothing, so the menu is not
            // rebuilt.
            if (current == towerFoundation)
            {
                return;
            }

            HideRangeVFX();
            circleMenu.Clear();

            // current is assigned after Clear because, if Clear raises onClear, the handler from
            // the previous Show would reset current to null.
            current = towerFoundation;

            if (towerFoundation.tower == null)
            {
                NewTowerMenu();
            }
            else
            {
                ActiveTowerMenu();
            }

            circleMenu.Show(towerFoundation.transform);
            // These listeners are removed by OnCircleMenuHide on the first hide or clear, so they
            // are added again on each Show.
            circleMenu.onHide.AddListener(OnCircleMenuHide);
            circleMenu.onClear.AddListener(OnCircleMenuHide);

            gameplay.gameCamera.CenterOnEdges(towerFoundation.transform, viewportEdgeAutoCenter);
            selectVFX.Spawn(towerFoundation.transform.position, towerFoundation.transform.parent, Quaternion.identity);
        }

        private void OnCircleMenuHide()
        {
            // Both subscriptions are dropped here so a later Show can add them again without the
            // handler running twice.
            circleMenu.onHide.RemoveListener(OnCircleMenuHide);
            circleMenu.onClear.RemoveListener(OnCircleMenuHide);

            if (currentPreview != null)
            {
                // Removes a preview tower left by the last build item that was selected but not
                // confirmed.
                currentPreview.CancelPreview();
            }

            HideRangeVFX();

            current = null;
        }

        private void NewTowerMenu()
        {
            hud.unitInfo.Hide();

            CircleItem circleItem;
            // Adds one item per loadout slot, in slot order.
            for (int i = 0; i < Loadout.towerCount; i++)
            {
                TowerType towerType = loadout.towers[i];

                // Empty slot: an item with no icon or callbacks still takes its place in the menu.
                if (towerType == null)
                {
                    circleItem = hud.circleMenu.AddItem(null, null, null);
                    continue;
                }

                UnitType.UnitState currentState = workshop.UpdateState(towerType);
                // forceAvailable overrides the workshop state, so locked towers are offered as
                // unlocked.
                if (loadout.forceAvailable)
                {
                    currentState = currentState.GetUnlocked();
                }

                circleItem = hud.circleMenu.AddItem(towerType.icon, (confirmedItem) =>
                {
                    // This callback runs on confirm. On failure currentPreview is cleared before
                    // Hide, so OnCircleMenuHide does not call CancelPreview on it.
                    if (!gameplay.SpawnTower(current, towerType))
                    {
                        currentPreview = null;
                        hud.callout.Show(TextCallout.Type.missing_resources, confirmedItem.transform);
                    }

                    // Hiding raises onHide, which runs OnCircleMenuHide and resets current.
                    circleMenu.Hide();
                    hud.unitInfo.Hide();
                },
                (selectedItem) =>
                {
                    // This callback runs on selection and swaps any previous preview for a preview
                    // tower of this type on the current foundation.
                    if (currentPreview != null)
                    {
                        currentPreview.CancelPreview();
                    }

                    currentPreview = this.current;
                    current.SpawnTower(towerType, true);

                    Tower towerInstance = current.tower;
                    // Bonuses are applied to the preview before ShowRangeVFX reads its attack
                    // range.
                    gameplay.SetTowerBonuses(towerInstance);
                    ShowRangeVFX(towerInstance);
                    gameplay.gameCamera.CenterOnEdges(towerInstance.transform, viewportEdgeAutoCenter);

                    try
                    {
                        hud.unitInfo.Show(towerInstance.transform);
                    }
                    catch { }
                });

                // Locked towers stay in the menu, disabled and without a price.
                if (currentState.IsLocked())
                {
                    circleItem.SetDisabled(true);
                    continue;
                }

                circleItem.SetPrice(towerType.price);
            }
        }

        private void ActiveTowerMenu()
        {
            if (current == null)
            {
                return;
            }

            Tower tower = current.tower;

            try
            {
                hud.unitInfo.Show(tower.transform);
            }
            catch { }

            ShowRangeVFX(tower);

            // Upgrade is offered only while the tower allows it and its level is below the
            // difficulty's maxTowerLevel.
            if (tower.CanUpgradeLevel() && tower.level < gameplay.difficultyParameters.maxTowerLevel)
            {
                CircleItem upgradeCircleItem = circleMenu.AddItem(iconUpgrade, (confirmedItem) =>
                {
                    if (!gameplay.UpgradeTowerLevel(current))
                    {
                        hud.callout.Show(TextCallout.Type.missing_resources, confirmedItem.transform);
                    }
                    else
                    {
                        // After a successful upgrade the ring is redrawn from the same tower, so
                        // it shows the range after the upgrade.
                        ShowRangeVFX(tower);
                        hud.unitInfo.UpgradeConfirmed();
                    }

                    circleMenu.Hide();
                }, (selectedItem) =>
                {
                    // Selecting upgrade previews the upgraded stats; the returned unit supplies
                    // the range while the ring stays centred on the real tower.
                    Transform upgradedTowerInstance = hud.unitInfo.ShowUpgrade();

                    Tower towerInstance = upgradedTowerInstance.GetComponent<Tower>();

                    ShowRangeVFX(towerInstance, tower.transform);
                });
                upgradeCircleItem.SetPrice(gameplay.GetLevelUpgradePrice(tower));
            }

            if (current.canSell)
            {
                CircleItem sellCircleItem = circleMenu.AddItem(iconSell, (confirmedItem) =>
                {
                    if (!gameplay.SellTower(current))
                    {
                        hud.callout.Show(TextCallout.Type.tower_unsellable, confirmedItem.transform);
                    }

                    HideRangeVFX();
                    circleMenu.Hide();
                }, (selectedItem) =>
                {
                    // Selecting sell plays its sound and slides the unit panel back from any
                    // upgrade preview.
                    gameSound.Play(selectSellSound, gameObject);
                    hud.unitInfo.HideUpgrade();
                });
                sellCircleItem.SetPrice(gameplay.GetSellPrice(tower), true);
            }
        }

        void HideRangeVFX()
        {
            rangeVFX.gameObject.SetActive(false);
        }

        /// <summary>
        /// The ring's size is twice the attack range, so range 3 gives size 6; from lets the ring
        /// sit on a different transform than the one supplying the range.
        /// </summary>
        void ShowRangeVFX(Tower tower, Transform from = null)
        {
            if (tower == null)
            {
                return;
            }

            rangeVFX.gameObject.SetActive(true);

            if (from == null)
            {
                from = tower.transform;
            }
            rangeVFX.transform.position = from.position + new Vector3(0, 0.1f /* tower z offset */, 0);
            rangeVFX.SetSize(tower.attack.GetRange() * 2);
        }
    }
}
