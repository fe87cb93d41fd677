/*
 * Takes the workshop's first upgradeable item as a tower type and hands it to RequestUpgrade in
 * the first step. If that item is not a TowerType, the as cast yields null, and null is what gets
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
	public class UpgradeTowerTutorial : BaseWorkshopTutorial
	{
		private TowerType towerType;

		//
		public UpgradeTowerTutorial()
		{

		}

		#region Steps

		private void Step_upgrade_tower_1()
		{
			towerType = workshop.GetFirstUpgradeable() as TowerType;
			RequestUpgrade(towerType);
		}

		private void Step_upgrade_tower_2()
		{
		}
		#endregion
	}
}
