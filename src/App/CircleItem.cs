using System;
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App
{
    // A choice of the circle menu: a first tap selects it, a second one confirms it
    public class CircleItem : MonoBehaviour
    {
        [Serializable]
        public class CircleItemEvent : UnityEvent<CircleItem> { }

        public Button button;
        public Image icon;
        public Text price;
        [Tooltip("Scale of the item while it is selected")]
        public float selectedScale = 1.2f;
        [ReadOnly]
        public bool disabled;

        [Header("Events")]
        public CircleItemEvent onSelect = new CircleItemEvent();
        public CircleItemEvent onConfirm = new CircleItemEvent();

        // An item without icon is an empty slot
        public void Init(Sprite sprite)
        {
            icon.sprite = sprite;
            icon.enabled = sprite != null;
            button.interactable = sprite != null;
            price.gameObject.SetActive(false);
        }

        // A disabled item shows its unit, locked
        public void SetDisabled(bool disabled)
        {
            this.disabled = disabled;
            button.interactable = !disabled;
            icon.color = disabled ? Color.gray : Color.white;
        }

        // gain: the price is paid to the player (a sale)
        public void SetPrice(int price, bool gain = false)
        {
            this.price.gameObject.SetActive(true);
            this.price.text = (gain ? "+" : "") + price;
        }

        public void SetSelected(bool selected)
        {
            transform.DOKill();
            transform.DOScale(selected ? selectedScale : 1, 0.15f);
        }
    }
}
