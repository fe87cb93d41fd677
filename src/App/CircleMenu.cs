/*
 * Items are added one at a time and laid out evenly around the centre each time. Every item's
 * button goes through one click handler that applies the lock and the select-then-confirm rule.
 * The menu, not the items, keeps which item is selected: Hide and Clear reset it. Show moves the
 * ring to a world transform through the required FollowObject.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    /// <summary>
    /// A ring of choices around a point of the level (the tower menu). A tap on an item selects it
    /// (onSelect, for a preview), a second tap confirms it (onConfirm). Tutorials may lock it on one
    /// item: the others do nothing and it does not hide.
    /// </summary>
    [RequireComponent(typeof(UI.FollowObject))]
    public class CircleMenu : MonoBehaviour
    {
        public CircleItem itemPrefab;
        public RectTransform container;
        [Tooltip("Distance of the items from the centre")]
        public float radius = 100;
        [ReadOnly]
        public List<CircleItem> items = new List<CircleItem>();
        [ReadOnly]
        public bool isLocked;

        [Header("Events")]
        public UnityEvent onShow = new UnityEvent();
        public UnityEvent onHide = new UnityEvent();
        public UnityEvent onClear = new UnityEvent();

        CircleItem selected;
        CircleItem lockedItem;

        void Awake()
        {
            // The prefab stays in the scene as a hidden template; AddItem activates each clone on
            // its own.
            itemPrefab.gameObject.SetActive(false);
            // The ring stays hidden until Show.
            container.gameObject.SetActive(false);
        }

        public void Show(Transform target)
        {
            GetComponent<UI.FollowObject>().target = target;
            container.gameObject.SetActive(true);
            onShow.Invoke();
        }

        public void Hide()
        {
            // A locked menu stays up for its tutorial, and an already hidden one does not fire
            // onHide again.
            if (isLocked || !container.gameObject.activeSelf)
            {
                return;
            }

            // Deselecting first scales the enlarged item back to 1, so the next Show starts with
            // nothing selected.
            Select(null);
            container.gameObject.SetActive(false);
            onHide.Invoke();
        }

        /// <summary>
        /// Only the items go: the container stays as it is and the lock is not released.
        /// </summary>
        public void Clear()
        {
            foreach (var item in items)
            {
                Destroy(item.gameObject);
            }
            items.Clear();
            // The selected item was just destroyed; keeping it would make Select rescale a dead
            // object.
            selected = null;
            onClear.Invoke();
        }

        public CircleItem AddItem(Sprite icon, UnityAction<CircleItem> onConfirm, UnityAction<CircleItem> onSelect)
        {
            var item = Instantiate(itemPrefab, container);
            item.gameObject.SetActive(true);
            item.Init(icon);
            if (onConfirm != null)
            {
                item.onConfirm.AddListener(onConfirm);
            }
            if (onSelect != null)
            {
                item.onSelect.AddListener(onSelect);
            }
            // Clicks go through OnItemClick, not straight to the item's events, so the lock and
            // the select/confirm rule apply.
            item.button.onClick.AddListener(() => OnItemClick(item));
            items.Add(item);

            // The first item on top, the others clockwise
            for (int i = 0; i < items.Count; i++)
            {
                // Every item is placed again on each add. With 4 items: i=0 gives π/2 (top), i=1
                // gives 0 (right), i=2 gives −π/2 (bottom), i=3 gives −π (left).
                float angle = Mathf.PI * 0.5f - 2 * Mathf.PI * i / items.Count;
                items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
            }
            return item;
        }

        public void Lock(CircleItem item)
        {
            isLocked = true;
            // Lock(null) blocks every item, since a clicked item is never null.
            lockedItem = item;
        }

        public void UnLock()
        {
            isLocked = false;
            lockedItem = null;
        }

        void OnItemClick(CircleItem item)
        {
            if (isLocked && item != lockedItem)
            {
                return;
            }

            // The second tap confirms; the item stays selected, so a third tap confirms again.
            if (item == selected)
            {
                item.onConfirm.Invoke(item);
            }
            else
            {
                Select(item);
            }
        }

        /// <summary>
        /// Select(null) only clears the selection; onSelect fires only for a real item.
        /// </summary>
        void Select(CircleItem item)
        {
            if (selected != null)
            {
                selected.SetSelected(false);
            }

            selected = item;
            if (item != null)
            {
                item.SetSelected(true);
                item.onSelect.Invoke(item);
            }
        }
    }
}
