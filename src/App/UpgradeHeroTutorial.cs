/*
 * Takes the workshop's first upgradeable item as a hero type and hands it to RequestUpgrade in the
 * first step. If that item is not a HeroType, the as cast yields null, and null is what gets
 * passed.
 */
using DG.Tweening;
using LorvaTor;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// Upgrade tutorial, this should match the hero type (player character)
	/// </summary>
	public class UpgradeHeroTutorial : BaseWorkshopTutorial
	{
		private HeroType heroType;

		//
		public UpgradeHeroTutorial()
		{

		}

		#region Steps

		private void Step_upgrade_hero_1()
		{
			heroType = workshop.GetFirstUpgradeable() as HeroType;
			RequestUpgrade(heroType);
		}

		private void Step_upgrade_tower_2()
		{
		}
		#endregion
	}
}
