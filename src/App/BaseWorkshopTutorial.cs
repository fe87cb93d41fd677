/*
 * Base for tutorials that run inside the workshop section, taken from the hub's current section on
 * entry. Double-tap cycling of upgradables is off while the tutorial runs and back on at exit.
 * RequestItem scrolls to a list item, spotlights it and turns the trigger tap into a press of the
 * item's own button. It then waits for the next scene load, keeps that scene's controller as the
 * workshop popup and runs the stored callback. RequestUpgrade uses this path to spotlight the
 * popup's upgrade button and advance.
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
	public class BaseWorkshopTutorial : BaseHubTutorial
	{
		protected WorkshopScene workshopScene;
		protected WorkshopPopup popup;
		
		protected WorkshopListItem requestedItem;
		protected UnityAction requestedItemCallback;
		
		[Inject(false)] protected Workshop workshop;

		public override void Enter()
		{
			workshopScene = Hub.main.currentSection as WorkshopScene;
			workshopScene.cycleUpgradablesOnDoubleTap = false;
			base.Enter();
		}

		public override void Exit()
		{
			workshopScene.cycleUpgradablesOnDoubleTap = true;
			base.Exit();
		}

		protected void RequestItem(WorkshopListItem item, UnityAction onRequestedItemComplete)
		{
			requestedItemCallback = onRequestedItemComplete;
			requestedItem = item;
			workshopScene.ScrollTo(item, 0.6f, Ease.InOutQuint);
			scene.Spotlight2D(item.transform);
			scene.SetTrigger(scene.trigger_big, OnUnitClick, item.transform);
		}

		void OnUnitClick()
		{
			// The listener is added before the click is invoked, so a load started by that click
			// is caught.
			scenes.onSceneLoaded.AddListener(OnWorkshopPopupLoaded);
			requestedItem.button.onClick.Invoke();
		}

		void OnWorkshopPopupLoaded(SceneResult result)
		{
			scenes.onSceneLoaded.RemoveListener(OnWorkshopPopupLoaded);
			popup = result.controller as WorkshopPopup;
			requestedItemCallback();
		}

		protected void RequestUpgrade(UnitType unitType)
		{
			var item = workshopScene.GetItem(unitType);
			RequestItem(item, () =>
			{
				scene.Spotlight2D(popup.upgradeButton.transform);
				Next();
			});
		}

		void Step_upgrade_end()
		{
			scene.Spotlight2D(popup.stats.container.transform);
			scene.spot.DarkenCenter(false);
		}
	}
}
