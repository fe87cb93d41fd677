/*
 * Holds the outcome and statistics of one played level, including kills per unit type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameResult {
	public bool won;
	public int livesTotal;
	public int livesLeft;
	public float resourcesSpent;
	public float resourcesTotal;
	public int wavesTotal;
	public int waves;
	public int stars;
	public int killCount;
	public int wavesCalledEarly;
	public int teleport;
	public float wavesEarlyPercent;
	public bool lastChanceUsed;
	public float duration;
	public float speedUpDuration;
	public Dictionary<App.UnitType, int> unitKills = new Dictionary<App.UnitType, int> ();

	/// <summary>
	/// Fields marked NonSerialized here are skipped by serialization and are only kept in memory.
	/// </summary>
	[System.NonSerialized]
	public App.Pack pack;
	[System.NonSerialized]
	public bool openNow;

	[System.NonSerialized]
	public App.MissionAsset mission;
	[System.NonSerialized]
	public App.GameReward missionReward;
}
