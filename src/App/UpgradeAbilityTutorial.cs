/*
 * Waits 1.3 seconds in the first upgrade step and then advances; the end step has no code of its
 * own, so it relies only on the base dialog handling.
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
	public class UpgradeAbilityTutorial : BaseWorkshopTutorial
	{
		//
		public UpgradeAbilityTutorial()
		{

		}

		#region Steps

		private void Step_upgrade()
		{
			Delay.DelayCallTo(Next, 1.3f, scene.transform);
		}

		private void Step_upgrade_end()
		{
		}
		#endregion
	}
}
