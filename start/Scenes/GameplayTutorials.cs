// The tutorial overlay of a level (UI.TutorialScene), which GameplayTutorials pushes before it runs the
// training, hero, aura or level-up tutorial. Its layers, as the scene held them: the 3D lights beside the
// level's SunLight (the wave and tower lights of the training level, the object light that follows a
// target) and the 3D arrow; the 2D spotlight (a dark overlay with a hole); the overlay that blocks the
// screen or catches a tap anywhere ("TutorialOverlay"); the invisible trigger buttons; the dialog bubble
// with its character, text and next sign. The anchors are points of the levels: where the wave comes in
// on the training level and where the hero tutorial sends the hero on each level.
using LorvaTor.UI;
using UI;
using UnityEngine;

namespace Start
{
    public static class GameplayTutorialsScene
    {
        // Points of the level scenes (start/Scenes/Levels.cs) the tutorials show: the training level's wave
        // entrance, and the path where the hero tutorial sends the hero on the training level and on the first.
        static readonly Vector3 WaveInput = new Vector3(0, 0, 12), HeroMoveLevel1 = new Vector3(0, 0, 6), HeroMoveLevel2 = new Vector3(-4, 0, 6);

        [Scene(App.GameplayTutorials.SCENE)]
        static void Build()
        {
            var scene = Ui.Root<TutorialScene>(App.GameplayTutorials.SCENE, 20);

            scene.lights = new GameObject("TutorialLights").AddComponent<TutorialLights>();
            scene.lights.objectLightContainer = new GameObject("ObjectLight").transform;
            scene.lights.objectLightContainer.SetParent(scene.lights.transform, false);
            scene.lights.objectLightContainer.gameObject.SetActive(false);
            scene.lights.objectLight = Light(scene.lights.objectLightContainer, "Spotlight", Vector3.up * 8);
            scene.lights.waveLight = Light(scene.lights.transform, "WaveLight", WaveInput + Vector3.up * 8);
            scene.lights.towerLight = Light(scene.lights.transform, "TowerLight", Vector3.up * 8);

            scene.arrow = new GameObject("TutorialArrow").AddComponent<TutorialArrow>();
            scene.arrow.container = new GameObject("Container").transform;
            scene.arrow.container.SetParent(scene.arrow.transform, false);
            scene.arrow.model = new GameObject("Model", typeof(MeshRenderer)).transform;
            scene.arrow.model.SetParent(scene.arrow.container, false);
            scene.arrow.model.localPosition = new Vector3(0, 2, 0);

            scene.waveInputAnchor = Point("WaveInputAnchor", WaveInput);
            scene.heroMoveLevel1 = Point("HeroMoveLevel1", HeroMoveLevel1);
            scene.heroMoveLevel2 = Point("HeroMoveLevel2", HeroMoveLevel2);

            Overlay(scene);
        }

        // The 2D layers that the hub's tutorial overlay has too: spotlight, tap-anywhere overlay, triggers, dialog
        internal static void Overlay(TutorialScene scene)
        {
            var spot = Ui.Group(scene, "Spotlight");
            spot.alpha = 0;
            scene.spot = spot.gameObject.AddComponent<TutorialSpot>();
            scene.spot.overlay = spot;
            scene.spot.hole = Ui.Panel(spot, "Hole").Size(200, 200);
            scene.spot.center = Ui.Image(scene.spot.hole, "Center");
            spot.gameObject.SetActive(false);

            scene.overlayButton = Ui.Add<PointerListener>(scene, "TutorialOverlay");
            scene.overlayButton.gameObject.AddComponent<UnityEngine.UI.Image>().color = Color.clear;
            scene.overlayButton.gameObject.SetActive(false);

            scene.trigger_box = Trigger(scene, "TriggerBox", 120, 120);
            scene.trigger_wide = Trigger(scene, "TriggerWide", 400, 120);
            scene.trigger_big = Trigger(scene, "TriggerBig", 300, 300);

            var dialog = scene.dialog = Ui.Add<DialogBox>(scene, "Dialog");
            dialog.character = Ui.Image(dialog, "Character");
            dialog.button = Ui.Button(dialog, "Bubble");
            dialog.button.gameObject.AddComponent<ButtonEffects>();
            dialog.text = Ui.Label(dialog.button, "DialogText");
            dialog.nextIndicator = Ui.Image(dialog.button, "Next").gameObject;
        }

        static Light Light(Transform parent, string name, Vector3 position)
        {
            var light = new GameObject(name).AddComponent<Light>();
            light.transform.SetParent(parent, false);
            light.transform.position = position;
            light.intensity = 2;
            light.gameObject.SetActive(false);
            return light;
        }

        static Transform Point(string name, Vector3 position)
        {
            var point = new GameObject(name).transform;
            point.position = position;
            return point;
        }

        static UnityEngine.UI.Button Trigger(TutorialScene scene, string name, float width, float height)
        {
            var trigger = Ui.Button(scene, name);
            ((RectTransform)trigger.transform).Size(width, height);
            trigger.GetComponent<UnityEngine.UI.Image>().color = Color.clear;
            trigger.gameObject.SetActive(false);
            return trigger;
        }
    }
}
