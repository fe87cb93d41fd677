/*
 * Guides the player through opening a pack and speeding up its timer with hard currency that the
 * tutorial gives, then points to the workshop. It waits for the level select map, switches to the
 * Packs section, spotlights the best pack and places a trigger over its open button. Pack validity
 * checks on packManager are bypassed from step 2 until the workshop step. Once the pack is
 * waiting, its speed-up price is gifted once and the purchase popup is caught through
 * onSceneLoaded. Exiting always leaves the hub on the workshop with hard resources unlocked.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// Pack popup tutorial.
	///
	/// Has sloppy code due to "last minute changes"..
	/// It does some unnatural tricks and should not be taken as an example of good code at all
	/// </summary>
	public class PackTutorial : BaseHubTutorial
	{
		[Inject(required = false)] private Wallet wallet;
		[Inject(required = false)] private PackManager packManager;

		private PackListItem		packItem;
		private ShopPopup			confirmPopup;
		/// <summary>
		/// GiveResources can be reached from both the delayed call in speedup_3 and from speedup_4;
		/// this flag makes sure the gift is added only once.
		/// </summary>
		private bool				resourcesGiven;
		/// <summary>
		/// Kept so that tapping open before the 1.3 s reminder fires can cancel it; the reminder
		/// sets it back to null when it runs.
		/// </summary>
		private Delay				openPackDelay;

		//
		public PackTutorial()
		{
		}

		#region Steps

		// Wait for levels to arrive & not just the level select UI..
		private void Step_package_0()
		{
			hub.WhenAllSectionLoaded(
					delegate ()
					{
						LevelSelectMap map = (hub.GetSectionByIndex(HubHome.Section.LevelSelect) as LevelSelect).GetCurrentMap();
						if (map.setupDone)
						{
							OnSetupComplete();
							return;
						}
						map.onSetupComplete.AddListener(OnSetupComplete);
					}
				);
		}

		private void OnSetupComplete()
		{
			Delay.DelayCallTo(Next, 0.5f, scene.transform);
		}

		// First switch to popup
		private void Step_package_1()
		{
			RequestSection(HubHome.Section.Packs, OnPackSection);
		}

		private void OnPackSection()
		{
			Next();
		}

		private void Step_package_2()
		{
			packManager.bypassValidTest = true;
			Packs packs = hub.GetSectionByIndex(HubHome.Section.Packs) as Packs;

			//
			packItem = packs.GetBestPackItem();
			if (packItem == null)
			{
				Debug.LogWarning("No packs present!");
				// With no pack in the section, the first pack definition is added at tier 1 and
				// the lookup is repeated, so the later steps have an item to point at.
				packManager.Add(packManager.packs[0], PackTier.Tier1);
				packItem = packs.GetBestPackItem();
			}

			scene.Spotlight2D(packItem.image.transform, 1.35f, 0.8f);

			//
			Delay.DelayCallTo
			(
				() =>
				{
					// The open button is taken by position as the footer's third child, so
					// reordering the footer's children changes which control the trigger covers.
					Transform openButton = packItem.footer.GetChild(2);
					scene.SetTrigger(scene.trigger_wide, OnOpenClick, openButton);

					// If user does not press pack after some time..
					openPackDelay = Delay.DelayCallTo
					(
						delegate ()
						{
							openPackDelay = null;
							scene.Spotlight2D(openButton.transform, 1f, 0.8f);
						},
						1.3f,
						scene.transform
					);
				},
				0.5f,
				scene.transform
			);
		}

		private void OnOpenClick()
		{
			if (openPackDelay != null) openPackDelay.Cancel(false);
			if (packItem.currentFooter != null) packItem.currentFooter.GetComponent<ButtonEffects>().Ok();
			// onAction is called only when the pack is idle, so a pack that has already moved to
			// another status is not acted on here.
			if (packItem.status == BaseListItem.Status.IDLE) packItem.onAction(packItem);
			Next();
		}

		// ----
		private void Step_package_speedup_1()
		{
			Transform target = packItem.timerView.transform;
            scene.Spotlight2D(target, 0.75f, 0.8f);
		}

		private void Step_package_speedup_2()
		{
			scene.Spotlight2D(hub.resources.hard.transform, 0.9f, 0.8f);
		}

		private void Step_package_speedup_3()
		{
			scene.HideSpotlight();
			Delay.DelayCallTo(GiveResources, 1f, scene.transform);
		}

		private void GiveResources()
		{
			if (resourcesGiven) return;

			// Speed up costs for locked pack (not a specific value)
			if (packItem.status == BaseListItem.Status.WAITING)
			{
				hub.resources.Lock(Store.Resource.hard);
				// The gift equals the pack's current accelerate price, so the player receives
				// exactly what this speed-up costs; the reason tags the wallet update with this
				// tutorial's id.
				int priceHard = packItem.packItem.GetAcceleratePrice();
				Wallet.UpdateReason reason = new Wallet.UpdateReason("tutorial_gift", type.id);
				float hard = wallet.Add(Store.Resource.hard, priceHard, reason);
                resourcesGiven = true;
				// Marking the tutorial complete here means Run will not start it again, even
				// though the remaining steps keep running.
				Complete(false);

				hub.resources.Animate(Store.Resource.hard, priceHard, (int)hard, scene.dialog.transform, scene.transform);
			}
		}

		private void Step_package_speedup_4()
		{
			GiveResources();

			scene.Spotlight2D(packItem.footers.waiting.transform, 1f, 1.3f);
			Transform buyButton = packItem.footers.waiting;
			scene.SetTrigger(scene.trigger_wide, OnSpeedUpClick, buyButton);
		}

		private void OnSpeedUpClick()
		{
			scenes.onSceneLoaded.AddListener(OnPopupLoaded);

			// Allow user to press the Sped Up button
			hub.resources.Lock(Store.Resource.hard, false);

			// waiting footer may have changed footer
			if (packItem.currentFooter != null) packItem.currentFooter.GetComponent<ButtonEffects>().Ok();
			if (packItem.status == BaseListItem.Status.IDLE) packItem.onAction(packItem);
			packItem.onAction(packItem);
		}

		private void OnPopupLoaded(SceneResult result)
		{
			// The scene lock is released for every loaded scene, but only a ShopPopup advances;
			// the listener stays until step 5 removes it.
			scene.Lock(false);
			// Hard Cost screen should open
			if (result.controller is ShopPopup)
			{
				confirmPopup = result.controller as ShopPopup;
				Next();
			}
		}

		private void Step_package_speedup_5()
		{
			scenes.onSceneLoaded.RemoveListener(OnPopupLoaded);

			scene.SetTrigger(scene.trigger_wide, OnConfirmOpenClick, confirmPopup.buyButton.transform);
			scene.Spotlight2D(confirmPopup.buyButton.transform, 1f, 0.8f);
		}

		private void OnConfirmOpenClick()
		{
			scene.dialog.Hide();
			scene.HideSpotlight();

			// Press without drawing attention
			if (confirmPopup != null)
			{
				confirmPopup.buyButton.GetComponent<ButtonEffects>().Ok();
				confirmPopup.OnBuyButton();
			}

			//
			packItem.packItem.onOpenComplete.AddListener
			(
				delegate(PackItem pack)
				{
					Next();
				}
			);
		}

		// Set in quest
		private void Step_package_workshop()
		{
			packManager.bypassValidTest = false;
			// On an auto step the player must tap the workshop icon through a box trigger; on
			// other steps the icon is only spotlit while the dialog drives progress.
			if (currentStep.type == TutorialStep.StepType.auto)
			{
				HubMenuButton workshopButton = hub.menu.GetByIndex(HubHome.Section.Workshop);
				scene.SetTrigger(scene.trigger_box, OnWorkshop, workshopButton.icon.transform);
				scene.Spotlight2D(workshopButton.icon.transform, 0.7f, 0.8f);
				return;
			}

			// Just dim edges.. actual workshop button located in background
			HubMenuButton target = hub.menu.GetByIndex(HubHome.Section.Workshop);
			scene.Spotlight2D(target.icon.transform, 1f, 0.8f);
		}

		private void OnWorkshop()
		{
			scene.HideSpotlight();
			hub.SetCurrentSection(HubHome.Section.Workshop);
			Next();
		}
		#endregion

		protected override void ExitComplete()
		{
			base.ExitComplete();
			// This runs after a cancel as well as after normal completion, so the hard resource
			// lock is always released.
			hub.SetCurrentSection(HubHome.Section.Workshop);
			hub.resources.Lock(Store.Resource.hard, false);
		}
	}
}
