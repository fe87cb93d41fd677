/*
 * Dims the level's sunlight and fades in one spotlight at a time. Start looks up the SunLight
 * object, and without it Show and Hide return null and change nothing. Show uses the given light
 * or moves the generic object light to the target. SceneSpotlight fades out the previous
 * spotlight, dims the sun to 0.57 and fades the new light in. Hiding restores the sun's original
 * intensity and then deactivates the object light container.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
    public class TutorialLights : MonoBehaviour
    {
        public Light objectLight;
        public Transform objectLightContainer;

        [Header("Level 1 tutorial")]
        public Light waveLight;
        public Light towerLight;

        float sunlightIntensity;
        float minSunlightIntensity = 0.57f;
        Light sunlight;
        /// <summary>
        /// Remembers each light's first seen intensity, because hiding tweens it to 0 and a later
        /// Show would otherwise read 0.
        /// </summary>
        Dictionary<Light, float> lightIntensities = new Dictionary<Light, float>();

        Light currentSpotlight;

        Ease ease = Ease.InOutQuad;
        float spotEaseTime = 0.8f;
        float sunlightEaseTime = 1f;

        void Start()
        {
            var lights = GameObject.Find("SunLight");
            if (lights != null)
            {
                sunlight = lights.GetComponent<Light>();
                sunlightIntensity = sunlight.intensity;
            }
            else
            {
                Debug.LogError("No 'SunLight' object found in current level");
            }
        }

        public Tweener Show(Transform target, Light sceneLight = null)
        {
            if (sceneLight == null)
            {
                sceneLight = objectLight;
                objectLightContainer.gameObject.SetActive(true);
                objectLightContainer.position = target.position;
            }

            return SceneSpotlight(sceneLight);
        }

        public Tweener Hide()
        {
            // With no spotlight showing, Hide returns null and leaves the sun as it is.
            if (currentSpotlight == null)
            {
                return null;
            }

            return SceneSpotlight(null);
        }

        Tweener SceneSpotlight(Light light)
        {
            if (sunlight == null)
            {
                return null;
            }

            if (currentSpotlight != null)
            {
                // Showing the same light twice first starts this fade-out; ShowSpotlight then
                // completes it and fades the light back in.
                HideSpotlight(currentSpotlight);
            }

            currentSpotlight = light;

            // Stops a running dim or restore before the opposite tween starts.
            sunlight.DOKill();

            if (light == null)
            {
                return sunlight.DOIntensity(sunlightIntensity, sunlightEaseTime).SetEase(ease).OnComplete(() => {
                    objectLightContainer.gameObject.SetActive(false);
                });
            }

            sunlight.DOIntensity(minSunlightIntensity, sunlightEaseTime).SetEase(ease);
            return ShowSpotlight(light);
        }

        Tweener ShowSpotlight(Light light)
        {
            light.gameObject.SetActive(true);
            // Completing a pending hide tween can fire its callback, which deactivates the light,
            // so the light is activated again below.
            light.DOKill(true);

            var intensity = light.intensity;
            if (lightIntensities.ContainsKey(light))
            {
                intensity = lightIntensities[light];
            }
            else
            {
                lightIntensities[light] = intensity;
            }
            // Each show fades from 0 up to the stored intensity over 0.8 seconds.
            light.intensity = 0;
            light.gameObject.SetActive(true);
            return light.DOIntensity(intensity, spotEaseTime).SetEase(ease);
        }

        Tweener HideSpotlight(Light light)
        {
            return light.DOIntensity(0, spotEaseTime).SetEase(ease).OnComplete(() => {
                light.gameObject.SetActive(false);
            });
        }
    }
}
