/*
 * Resolves the current mission and hands its mission-adjusted difficulty parameters to the
 * injected Gameplay.
 */
using UnityEngine;
using UnityEngine.Events;

using LorvaTor;
using LorvaTor.Injection;

namespace App
{
	public class InitGameplayMission : BaseMissionCommand
	{
		[Inject(false)]
		private Gameplay gameplay;

		public void Execute()
		{
			Init (null);

			gameplay.difficultyParameters = mission.GetDifficultyParams ();
		}
	}
}
