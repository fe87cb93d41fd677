/*
 * Pushes a section scene at start. When the scene arrives, it takes the scene's first HubSection,
 * numbers it by this object's sibling index, gives it id, reparents it here and deactivates the
 * loaded controller object, then reports through OnSectionLoaded. Unlike HubSectionContainer, it
 * keeps its callback after firing.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using System;

namespace UI
{
    public class HubPlaceholder : MonoBehaviour
    {
        public string scene;
        public string id;
        public Action<HubPlaceholder, HubSection> OnSectionLoaded;

        [Inject(false)] protected Scenes scenes;
        [HideInInspector] public HubSection section;
        public bool isLoading = false;

        void Start()
        {
            Injector.Inject(this);
            isLoading = true;
            scenes.Push(scene, OnSceneLoaded);
        }

        protected void OnSceneLoaded(SceneResult result)
        {
            isLoading = false;

            section = result.controller.GetComponentInChildren<HubSection>();

            // If the scene has no HubSection, only an error is logged and OnSectionLoaded is not
            // called.
            if (section == null)
            {
                Debug.LogError("HubSection not found on scene '" + result.sceneName + "'");
                return;
            }

            section.index = transform.GetSiblingIndex();
            section.id = id;
            section.transform.SetParent(transform, false);

            section.DisplayNotifications();
            result.controller.gameObject.SetActive(false);

            if (OnSectionLoaded != null)
                OnSectionLoaded(this, section);
        }
    }
}
