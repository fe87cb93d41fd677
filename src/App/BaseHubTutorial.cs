/*
 * Shared base for hub tutorials. On entry it caches the main hub, locks the tutorial scene, and
 * mirrors each scene lock change onto the hub through a listener. On exit it hides the scene,
 * unlocks the scene and the hub, and drops that listener. RequestSection leads the player to one
 * hub section: it spotlights and pulses the section's menu button, turns the trigger tap into a
 * section switch, and runs the caller's callback once the hub reports the change complete. Only
 * one request can be pending; requestedSection is the guard.
 */
using System;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using LorvaTor;
using LorvaTor.Injection;
using Object = UnityEngine.Object;

namespace App
{
	public class BaseHubTutorial : TutorialState
	{
		[Inject(false)] protected Scenes scenes;
		protected Hub hub;
		HubSection requestedSection;
		UnityAction requestedSectionCallback;

		/// <summary>
		/// The listener is added before scene.Lock(true), so that first lock already reaches the
		/// hub.
		/// </summary>
		public override void Enter()
		{
			hub = Hub.main;
			exitDelay = 0.7f;

			scene.onLock.AddListener(OnSceneLocked);
			scene.spot.ClearCenter();
			scene.Lock(true);
			base.Enter();
		}

		protected override void ExitTransition()
		{
			if (scene != null)
				scene.HideAll();

			base.ExitTransition();
		}

		protected override void ExitComplete()
		{
			if (scene != null)
			{
				scene.Lock(false);
				scene.onLock.RemoveListener(OnSceneLocked);
			}

			if (Hub.main != null) Hub.main.Lock(false);
			base.ExitComplete();
		}

		void OnSceneLocked(bool locked)
		{
			hub.Lock(locked);
		}

		protected HubMenuButton RequestSection(int index, UnityAction callback)
		{
			var menuButton = hub.menu.GetByIndex(index);
			var section = hub.GetSectionByIndex(index);

			// If the hub already shows the section, the callback runs at once and no listener or
			// trigger is set up.
			if (hub.currentSection == section)
			{
				UnityEngine.Debug.LogWarning($"Already in section {index} ({section})");
				callback();
				return menuButton;
			}

			if (requestedSection != null)
			{
				UnityEngine.Debug.LogError("Already requesting a section: " + requestedSection);
				return null;
			}

			requestedSection = section;
			requestedSectionCallback = callback;
			hub.onSectionChangeComplete.AddListener(OnSectionChangeComplete);
			scene.SetTrigger(scene.trigger_box, OnSectionButtonClick, menuButton.icon.transform);
			scene.spot.ClearCenter();
			scene.Spotlight2D(menuButton.icon.transform, 0.7f);
			Delay.DelayCallTo(() => Animations.feedback.Bloop(menuButton.transform), 0.5f, scene.transform);


			return menuButton;
		}

		void OnSectionButtonClick()
		{
			// The hub is briefly unlocked around the switch and locked again, so it stays locked
			// for the rest of the tutorial.
			hub.Lock(false);
			hub.SetCurrentSection(requestedSection);
			hub.Lock(true);
		}

		void OnSectionChangeComplete(HubSection section)
		{
			hub.onSectionChangeComplete.RemoveListener(OnSectionChangeComplete);
			// requestedSection is cleared before the callback, so the callback can start a new
			// RequestSection without hitting the guard above.
			requestedSection = null;
			requestedSectionCallback();
			requestedSectionCallback = null;
		}
	}
}
