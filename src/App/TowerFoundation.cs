using UnityEngine;
using UnityEngine.EventSystems;
using LorvaTor.Injection;

namespace App
{
    /// <summary>
    /// A spot where a tower can be built. A tap on it opens the tower menu (through the Hud, while
    /// this component is enabled). The menu previews a tower here, then builds, upgrades or sells it.
    /// </summary>
    public class TowerFoundation : MonoBehaviour, IPointerClickHandler
    {
        [Tooltip("Tower standing here, none when empty")]
        public Tower tower;
        [Tooltip("The player may sell the tower built here")]
        public bool canSell = true;

        [Inject(true)]
        Hud hud;
        [Inject(true)]
        Gameplay gameplay;
        bool isPreview;

        void Awake()
        {
            if (tower == null)
            {
                tower = GetComponentInChildren<Tower>();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }

            Injector.Inject(this);
            if (hud != null)
            {
                hud.interactivity.TouchFoundation(this);
            }
        }

        // A preview is a see-through tower that does not fight, gone when the menu hides; building
        // the previewed type keeps it (and the bonuses it got)
        public void SpawnTower(TowerType type, bool preview = false)
        {
            if (isPreview)
            {
                if (!preview && tower.type == type)
                {
                    EndPreview();
                    UnitPreview.CheckIn(tower.transform, false);
                    tower.enabled = true;
                    return;
                }
                CancelPreview();
            }

            tower = Instantiate(type.prefab, transform.position, transform.rotation, transform).GetComponent<Tower>();
            Injector.Inject(this);

            if (!preview)
            {
                if (gameplay != null)
                {
                    gameplay.SetTowerBonuses(tower);
                }
                return;
            }

            isPreview = true;
            tower.enabled = false;
            UnitPreview.CheckIn(tower.transform, true);
            if (hud != null)
            {
                hud.circleMenu.onHide.AddListener(CancelPreview);
                hud.circleMenu.onClear.AddListener(CancelPreview);
            }
        }

        public void CancelPreview()
        {
            if (!isPreview)
            {
                return;
            }

            EndPreview();
            Destroy(tower.gameObject);
            tower = null;
        }

        void EndPreview()
        {
            isPreview = false;
            if (hud != null)
            {
                hud.circleMenu.onHide.RemoveListener(CancelPreview);
                hud.circleMenu.onClear.RemoveListener(CancelPreview);
            }
        }

        // The sold tower, or null; it stays in tower until it is destroyed at the end of the frame,
        // so the caller can still take it out of its lists
        public Tower SellTower()
        {
            if (tower == null || isPreview || !canSell)
            {
                return null;
            }

            Destroy(tower.gameObject);
            return tower;
        }

        public void UpgradeTowerLevel()
        {
            if (tower != null && !isPreview)
            {
                tower.UpgradeLevel();
            }
        }
    }
}
