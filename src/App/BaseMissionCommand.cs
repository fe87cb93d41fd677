/*
 * Base for mission commands. Init runs dependency injection and uses the mission manager's current
 * mission when none is passed. It then caches that mission's properties and parameters for the
 * subclasses' Execute methods, so Init must run before anything else in them.
 */
using UnityEngine;
using LorvaTor.Injection;
using LorvaTor;

namespace App
{
	public class BaseMissionCommand
	{
		#region Properties
		public MissionAsset mission;
		public MissionAsset.MissionProperties properties;
		public MissionParameter parameters;

		[Inject(false)]
		public Loadout loadout;
		[Inject(false)]
		public MissionManager missions;
		#endregion


		#region Public
		public virtual void Init(MissionAsset mission = null)
		{
			// Must run first, because the missions field used below is filled by injection.
			Injector.Inject (this);

			if (mission == null) { mission = missions.CurrentMission; } 
			Debug.Log(this.GetType().Name + ": " + mission.name);

			this.mission = mission;
			this.properties = mission.Properties;
			this.parameters = mission.Properties.Parameters;
		}
		#endregion
	}
}
