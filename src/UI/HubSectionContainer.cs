/*
 * Pushes the section scene named by scene at start and adopts its first HubSection. The section
 * gets this object's sibling index and id, is reparented here and shows its notification count,
 * and the scene's controller object is deactivated. onSectionLoaded, which HubLoader subscribes
 * to, is then called once and cleared.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using System;

namespace UI
{
    public class HubSectionContainer : MonoBehaviour
    {
        [Tooltip("Name of the unity scene to load")]
        public string scene;
        [Tooltip("Id of the section")]
        public string id;
        [ReadOnly] public bool isLoading = false;
        [NonSerialized] public HubSection section;
        public Action<HubSectionContainer, HubSection> onSectionLoaded;
        [Inject(false)] private Scenes scenes;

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

            if (section == null)
            {
                Debug.LogError("HubSection not found on scene '" + result.sceneName + "'");
                return;
            }

            section.index = transform.GetSiblingIndex();
            section.id = id;
            section.transform.SetParent(transform, false);
            section.DisplayNotifications();

            // The controller is deactivated only after the section has been moved out from under
            // it, so the section stays active.
            result.controller.gameObject.SetActive(false);

            if (onSectionLoaded != null)
                onSectionLoaded(this, section);
            onSectionLoaded = null;
        }
    }
}
