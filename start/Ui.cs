// The small kit the scene builders share for UI objects, as a scene file holds them: a scene root named
// as the scene with its controller and a canvas, panels, texts, images, buttons wired to a controller's
// handler (persistent listeners, so Instantiate remaps them), I2 Localize labels, sliders, scroll views and
// canvas groups. Every object has a RectTransform; names are what `click NAME` and `show` use.
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class Ui
    {
        /// <summary>
        /// The scene's root object, named as the scene, with a canvas (drawn above lower orders) and the
        /// controller. A scene controller's Visibility sits after it, so the controller starts (and gets its
        /// services) before its Visibility shows or hides the scene.
        /// </summary>
        public static T Root<T>(string scene, int order = 0) where T : Component
        {
            var canvas = new GameObject(scene, typeof(RectTransform)).AddComponent<Canvas>();
            canvas.sortingOrder = order;
            var controller = canvas.gameObject.AddComponent<T>();
            if (controller is LorvaTor.SceneController sceneController) sceneController.visibility = canvas.gameObject.AddComponent<LorvaTor.Visibility>();
            return controller;
        }

        /// <summary>A child object with a RectTransform and the given components.</summary>
        public static GameObject Object(Component parent, string name, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>A child object holding a component of type T (a controller part, a list, ...).</summary>
        public static T Add<T>(Component parent, string name) where T : Component => Object(parent, name).AddComponent<T>();

        public static RectTransform Panel(Component parent, string name) => (RectTransform)Object(parent, name).transform;

        public static Image Image(Component parent, string name) => Add<Image>(parent, name);

        public static Text Text(Component parent, string name, string text = "")
        {
            var label = Add<Text>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>A text that shows the translation of an I2 term (the term may be set later by the code).</summary>
        public static Localize Label(Component parent, string name, string term = null)
        {
            var localize = Text(parent, name).gameObject.AddComponent<Localize>();
            if (term != null) localize.SetTerm(term);
            return localize;
        }

        /// <summary>A button whose onClick calls the handler (a controller's method), with an optional label of an I2 term.</summary>
        public static Button Button(Component parent, string name, UnityAction onClick = null, string term = null)
        {
            var button = Object(parent, name, typeof(Image)).AddComponent<Button>();
            if (onClick != null) button.onClick.AddPersistentListener(onClick);
            if (term != null) Label(button, name + "Text", term);
            return button;
        }

        public static Slider Slider(Component parent, string name, float min = 0, float max = 1)
        {
            var slider = Add<Slider>(parent, name);
            slider.minValue = min;
            slider.maxValue = max;
            Image(slider, "Fill");
            return slider;
        }

        /// <summary>A scroll view: the ScrollRect with its viewport and the content that the list fills.</summary>
        public static ScrollRect Scroll(Component parent, string name, bool horizontal = false)
        {
            var scroll = Add<ScrollRect>(parent, name);
            scroll.horizontal = horizontal;
            scroll.vertical = !horizontal;
            scroll.viewport = Panel(scroll, "Viewport");
            scroll.content = Panel(scroll.viewport, "Content");
            return scroll;
        }

        public static CanvasGroup Group(Component parent, string name) => Add<CanvasGroup>(parent, name);

        /// <summary>
        /// A popup scene: the root with its BasePopupScene controller, the background with its overlay (a click
        /// there closes the popup when it allows it) and the container (a CanvasGroup, faded in and out) with
        /// the window, which the content goes under. Without the background or container a popup never
        /// finishes showing.
        /// </summary>
        public static T Popup<T>(string scene, int order = 10) where T : UI.BasePopupScene
        {
            var popup = Root<T>(scene, order);
            popup.background = Add<UI.PopupBackground>(popup, "Background");
            var overlay = popup.background.overlay = Image(popup.background, "Overlay");
            overlay.color = new Color(0, 0, 0, 0.6f);
            overlay.gameObject.AddComponent<Button>();
            popup.container = Group(popup, "Container").transform;
            popup.window = Add<UI.PopupWindow>(popup.container, "Window");
            popup.window.image = popup.window.gameObject.AddComponent<Image>();
            popup.background.window = ((RectTransform)popup.window.transform).Size(600, 400);
            return popup;
        }

        public static RectTransform Size(this RectTransform rect, float width, float height)
        {
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }
    }
}
