/*
 * Introduces the workshop by scrolling to the first hero and spotlighting it with the centre
 * darkened, then clearing the centre on step 3. The final step has the player tap the level select
 * menu icon through a box trigger. Exiting always returns the hub to level select.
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
	/// Basic - workshop tutorial
	/// </summary>
	public class WorkshopTutorial : BaseWorkshopTutorial
	{
        //
        public WorkshopTutorial()
		{
		}

		#region States
		private void Step_workshop_hero_1()
		{
			// Uses the first entry of the workshop hero list, so that list must hold at least one
			// hero.
			WorkshopListItem item = workshopScene.heroes.GetItem(workshop.heroes.list[0]);
			workshopScene.ScrollTo(item, 0.6f, Ease.InOutQuint);

			scene.Spotlight2D(item.transform, 1f, 0.8f);
			scene.spot.DarkenCenter(false);
		}

		private void Step_workshop_hero_2()
		{
		}

		private void Step_workshop_hero_3()
		{
			scene.spot.ClearCenter();
		}

		private void Step_workshop_hero_4()
		{
			HubMenuButton levelButton = hub.menu.GetByIndex(HubHome.Section.LevelSelect);
			scene.SetTrigger(scene.trigger_box, OnLevelSelect, levelButton.icon.transform);
			scene.Spotlight2D(levelButton.icon.transform, 0.7f, 0.8f);
		}

		private void OnLevelSelect()
		{
			scene.HideSpotlight();
			Next();
		}

		#endregion

		protected override void ExitComplete()
		{
			base.ExitComplete();
			hub.SetCurrentSection(HubHome.Section.LevelSelect);
		}
	}
}
