/*
 * Runs one level session from load to end. Start registers this controller and calls LoadLevel,
 * which copies the chosen difficulty's life, resources and wave settings, creates a fresh
 * GameResult and pushes the level scene. When that scene is up, OnLevelLoaded gathers foundations,
 * path colliders, placed towers and heroes, then pushes the Hud scene; once the Hud and the
 * workshop are ready, StartGame switches to PLAY and starts the wave spawner. During play, the
 * enemy spawn, death and end-of-lane callbacks keep enemyCounter and life current, and each enemy
 * removal calls CheckEnd, which hands off to GameplayEnd. Life and resource changes go through
 * SetLife and UpdateResources so listeners and data.result stay in step.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using Sound;
using LorvaTor.Injection;
using UnityEngine.SceneManagement;

namespace App
{
	public class Gameplay : SceneController
	{
		[Serializable]
		public class GameplayEvent : UnityEvent<Gameplay> { }

		[Serializable]
		public class ValueEvent : UnityEvent<float, float, float, Transform> { }

		[Serializable]
		public class PickupEvent : UnityEvent<ResourcePickup> { }

		[Serializable]
		public class TowerEvent : UnityEvent<TowerType> { }

		[Serializable]
		public class TransformEvent : UnityEvent<Transform> { }

		public enum GameplayState
		{
			INIT,
			PLAY,
			END
		}

		public const string SCENE = "Gameplay";

		[Header("Gameplay")]
		[ReadOnly] public bool isPaused;
		[ReadOnly] public GameplayState state;
		[ReadOnly] public Level currentLevel;
		/// <summary>
		/// Cleared by LastChance, so GameplayEnd offers the last-chance popup at most once per
		/// session.
		/// </summary>
		[ReadOnly] public bool hasOneLastChance = true;

		[Header("Difficulty")]
		[ReadOnly] public DifficultyParameters difficultyParameters;
		[Tooltip("")]
		public float[] difficultyHealthModifiers = new float[] { 0, 0.2f, 0.4f };
		[Tooltip("How much life left for current game")]
		public int life = 10;
		[Tooltip("How much resources left for current game (not player currency)")]
		public int resources = 100;
		[Tooltip("When selling a tower, the refund rate")]
		public float sellRate = 0.8f;

		[Header("Components")]
		public WaveSpawner waveSpawner;
		public GameplaySpeed speed;
		public GameCamera gameCamera;
		/// <summary>
		/// Enemies currently in play: raised once per spawned transform and lowered in RemoveEnemy.
		/// A win needs it at zero or below after all waves have started.
		/// </summary>
		[ReadOnly] public int enemyCounter;

		[Header("Audio")]
		public AudioClip gameMusic;

		[Header("Systems")]
		[Inject(injectComponent = false)] [NonSerialized] public Loadout loadout;
		[Inject(injectComponent = false)] [NonSerialized] public GameData data;
		[Inject(injectComponent = false)] [NonSerialized] public Workshop workshop;
		[Inject(injectComponent = false)] [NonSerialized] public GameAnalytics analytics;
		[Inject] LevelManager levelManager;
		[Inject] Notification notification;
		[Inject] GameSound gameSound;

		[Header("Runtime")]
		[ReadOnly] public List<Hero> heroes = new List<Hero>();
		[ReadOnly] public List<TowerFoundation> foundations = new List<TowerFoundation>();
		[ReadOnly] public List<Tower> towers = new List<Tower>();
		[Tooltip("List of path, usefull for teleport verification")]
		public List<MeshCollider> paths = new List<MeshCollider>();

		[Header("Events")]
		public GameplayEvent onLoad = new GameplayEvent();
		public GameplayEvent onStart = new GameplayEvent();
		public GameplayEvent onPause = new GameplayEvent();
		public GameplayEvent onChangeSpeed = new GameplayEvent();
		public GameplayEvent onEnd = new GameplayEvent();
		public GameplayEvent onEndComplete = new GameplayEvent();
		public ValueEvent onResourcesUpdate = new ValueEvent();
		public ValueEvent onLifeUpdate = new ValueEvent();
		public PickupEvent onResourcePickup = new PickupEvent();
		public HealthEvent onEnemyDeath = new HealthEvent();
		public TransformEvent onEnemySpawn = new TransformEvent();
		public TowerEvent onBuildTower = new TowerEvent();
		public TowerEvent onSellTower = new TowerEvent();
		public TowerEvent onUpgradeTowerLevel = new TowerEvent();
		[Inject] MissionManager missions;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// Registers this instance under Gameplay with the Injector; OnDestroy removes it again
			// with Unbind.
			Injector.Bind<Gameplay>(this);

			Main.instance.EnableBackgroundServices(false);

			// Starts the load chain LoadLevel, OnLevelLoaded, LoadHud, OnHudLoaded, StartGame,
			// each step started from the previous one's callback.
			LoadLevel(data.level);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			foreach (var pool in FastPoolManager.Instance.Pools.Values)
			{
				pool.ClearCache();
			}

			onPause.RemoveAllListeners();
			onResourcesUpdate.RemoveAllListeners();
			onLifeUpdate.RemoveAllListeners();
			Injector.Unbind<Gameplay>();

			Main.instance.EnableBackgroundServices(true);
		}

		public void LoadLevel(Level level)
		{
			currentLevel = level;
			// The parameters depend on both the level and data.difficulty; every value this method
			// copies into life, resources and the spawner comes from them.
			difficultyParameters = currentLevel.GetParameters(data.difficulty);
			// Runs before life and resources are read from difficultyParameters below.
			if (missions.CurrentMission != null)
			{
				new InitGameplayMission().Execute();
			}
			life = difficultyParameters.life;
			resources = difficultyParameters.resources;

			waveSpawner.earlyCallBonus.baseValue = difficultyParameters.earlyCallBonus;
			waveSpawner.earlyCallBonus.UpdateValue();
			waveSpawner.stream = difficultyParameters.waves;
			waveSpawner.timeBetweenWaves = difficultyParameters.timeBetweenWaves;
			// Only the wave-start listener is added here; the spawn and early-wave listeners are
			// added in StartGame.
			waveSpawner.onWaveStart.AddListener(OnWaveStart);

			// A new GameResult for each load, shared by data.result and the local. Its totals
			// start from the difficulty's life and resources, and resourcesTotal later grows with
			// each positive UpdateResources.
			var result = data.result = new GameResult();
			result.livesTotal = result.livesLeft = life;
			result.resourcesTotal = resources;
			result.wavesTotal = waveSpawner.Count();
			if (missions.CurrentMission != null)
			{
				data.result.mission = missions.CurrentMission;
			}

			// Loading continues in OnLevelLoaded, the callback handed to scenes.Push.
			scenes.Push(currentLevel.scene, OnLevelLoaded);
		}

		void OnLevelLoaded(SceneResult sceneResult)
		{
			gameSound.PlayMusic(gameMusic, gameSound.musicClipsVolume, true);

			gameCamera = FindObjectOfType<GameCamera>();
			InitFoundations(difficultyParameters.foundations);
			InitPaths();
			InitTowers();

			InitHeroes();
			InitMission();

			onLoad.Invoke(this);

			LoadHud();
		}

		/// <summary>
		/// Picks one foundation layout among the level scene's root objects. The root whose name
		/// equals foundationsObjectName is used (the last one if several match), and every other
		/// active root whose name contains "Foundations" is switched off. With a null or unmatched
		/// name nothing is picked, the list stays empty and an error is logged.
		/// </summary>
		public void InitFoundations(string foundationsObjectName = null)
		{
			GameObject mainFoundations = null;
			foreach (var obj in SceneManager.GetSceneByName(currentLevel.scene).GetRootGameObjects())
			{
				if (obj.name.Equals(foundationsObjectName))
				{
					mainFoundations = obj;
				}
				else if (obj.name.Contains("Foundations") && obj.activeSelf)
				{
					obj.SetActive(false);
				}
			}

			// Cleared first, so the list holds only the chosen root's TowerFoundation children.
			foundations.Clear();
			if (mainFoundations != null)
			{
				mainFoundations.SetActive(true);
				foreach (var foundation in mainFoundations.GetComponentsInChildren<TowerFoundation>())
				{
					foundations.Add(foundation);
				}
			}
			else
			{
				Debug.LogError("No foundations found!!!");
			}
		}

		void InitTowers()
		{
			// Towers already placed in the loaded scenes get the same workshop bonuses as towers a
			// player would upgrade, and join the shared towers list before heroes are created.
			foreach (var tower in FindObjectsOfType<Tower>())
			{
				SetTowerBonuses(tower);
				towers.Add(tower);
			}
		}

		/// <summary>
		/// Any MeshFilter whose shared mesh name contains "path" in any letter case counts as a
		/// path. A MeshCollider is added if one is missing, and the collider is recorded in paths.
		/// </summary>
		void InitPaths()
		{
			foreach (var filter in FindObjectsOfType<MeshFilter>())
			{
				if (filter.sharedMesh == null) { continue; }

				if (!filter.sharedMesh.name.ToLower().Contains("path")) { continue; }

				var col = filter.GetComponent<MeshCollider>();
				if (col == null)
				{
					col = filter.gameObject.AddComponent<MeshCollider>();
				}
				paths.Add(col);
			}
		}

		void InitHeroes()
		{
			var spawnPoints = GameObject.FindGameObjectsWithTag("HeroSpawn");
			const int HERO_COUNT = 2; // we have 2 slots for heroes
			for (int i = 0; i < HERO_COUNT; i++)
			{
				// loadout.heroes must have at least HERO_COUNT entries. A null slot is skipped,
				// and slot i spawns at the i-th object tagged HeroSpawn.
				var type = loadout.heroes[i];
				if (type == null) { continue; }

				if (i >= spawnPoints.Length)
				{
					Debug.LogWarning("No spawn point for Hero " + i);
					continue;
				}

				InitHero(type, spawnPoints[i].transform);
			}
		}

		void InitHero(HeroType type, Transform spawn)
		{
			var hero = Instantiate(type.prefab).GetComponent<Hero>();
			hero.transform.position = spawn.transform.position;
			hero.transform.rotation = spawn.rotation;

			// The workshop bonus is applied as that many single UpgradeBonus steps: a bonus of 3
			// calls it three times, and a bonus of zero or less calls it never.
			int bonus = workshop.GetBonus(type);
			for (int i = 0; i < bonus; i++) { hero.UpgradeBonus(); }

			var aura = hero.GetComponent<HeroAura>();
			// Hands over the live towers list rather than a copy, so towers added or removed later
			// are visible to the aura.
			aura.towers = towers;

			heroes.Add(hero);
		}

		void InitMission()
		{
			if (missions.CurrentMission != null)
			{
				new StartGameplayMission().Execute();
			}
		}

		void LoadHud()
		{
			scenes.Push("Hud", OnHudLoaded);
		}

		void OnHudLoaded(SceneResult result)
		{
			// StartGame waits until the workshop reports that it is loaded.
			workshop.WhenLoaded(StartGame);
		}

		void StartGame()
		{
			state = GameplayState.PLAY;
			// An empty tower loadout is refilled after the workshop states are updated, so play
			// never starts with no towers to build.
			if (loadout.towers.IsEmpty())
			{
				Debug.LogWarning("Loadout was empty");
				workshop.UpdateStates();
				loadout.towers.Fill();
			}

			waveSpawner.onWaveSpawn.AddListener(OnEnemySpawn);
			waveSpawner.onEarlyWave.AddListener(OnEarlyWave);
			// Listeners are attached before waveSpawner.Init, so nothing it raises from Init
			// onward is missed.
			waveSpawner.Init();

			analytics.LevelBegin(data, loadout);
			onStart.Invoke(this);
			CompleteOperations();
		}

		public void FixedUpdate()
		{
			// Adds unscaled time, so a speed-up does not inflate the duration; steps with
			// timeScale above 1 are also added to speedUpDuration.
			data.result.duration += Time.unscaledDeltaTime;
			if (Time.timeScale > 1) { data.result.speedUpDuration += Time.unscaledDeltaTime; }
		}

		public void Pause()
		{
			// Repeated calls return early, so the tween and onPause are not raised twice; Resume
			// mirrors this.
			if (isPaused) { return; }
			isPaused = true;
			// HACK: so user can't play while the game is on pause by moving its camera around
			speed.Set(0f, 0.5f).SetEase(Ease.InSine);
			gameCamera.SetInteractive(false);
			onPause.Invoke(this);
		}

		public void Resume()
		{
			if (!isPaused) { return; }
			isPaused = false;
			speed.Set(1f, 0.3f).SetEase(Ease.InOutSine);
			gameCamera.SetInteractive(true);
			// onPause is raised on resume too; isPaused is already updated when it fires.
			onPause.Invoke(this);
		}

		void OnWaveStart(Wave wave)
		{
			data.result.waves = waveSpawner.waveIndex;
		}

		// NOTE: positive amount means reward, and negative means cost
		public void UpdateLife(int amount, Transform from = null)
		{
			SetLife(life + amount, from);
		}

		public void SetLife(int value, Transform from = null)
		{
			// Life is clamped at 0, and diff is the applied change rather than the requested one:
			// with life 3, UpdateLife(-5) asks for -2, life becomes 0 and diff is -3.
			float was = life;
			life = Mathf.Max(0, value);
			float diff = life - was;
			onLifeUpdate.Invoke(life, was, diff, from);
			data.result.livesLeft = life;
		}

		// NOTE: positive amount means reward, and negative means cost
		public void UpdateResources(int amount, Transform from = null)
		{
			// There is no lower clamp; SpawnTower and UpgradeTowerLevel check the price before
			// calling. A cost of -30 adds 30 to resourcesSpent, a reward adds to resourcesTotal,
			// and listeners get the new value, the old value and the signed amount.
			float was = resources;
			resources += amount;
			if (amount < 0) { data.result.resourcesSpent -= amount; }
			else { data.result.resourcesTotal += amount; }
			onResourcesUpdate.Invoke(resources, was, amount, from);
		}

		public void PickupResource(ResourcePickup resourcePickup)
		{
			// Only a pickup whose Pick returns true raises the event and adds its amount.
			if (resourcePickup.Pick())
			{
				onResourcePickup.Invoke(resourcePickup);
				UpdateResources(resourcePickup.amount, resourcePickup.transform);
			}
		}

		public bool SpawnTower(TowerFoundation towerFoundation, TowerType type)
		{
			// With 100 resources, a tower priced 120 is refused and nothing else happens.
			if (resources < type.price) { return false; }

			towerFoundation.SpawnTower(type);
			onBuildTower.Invoke(type);
			UpdateResources(-type.price);
			// Adds the tower the foundation now holds to the shared list that hero auras also
			// read.
			towers.Add(towerFoundation.tower);

			analytics.UnitBuild(type);
			return true;
		}

		public void SetTowerBonuses(Tower tower)
		{
			int bonus = workshop.GetBonus(tower.type);
			for (int i = 0; i < bonus; i++) { tower.UpgradeBonus(); }
		}

		public bool SellTower(TowerFoundation towerFoundation)
		{
			Tower tower = towerFoundation.SellTower();
			// When the foundation returns no tower, nothing is refunded and false is returned.
			if (tower == null) { return false; }

			onSellTower.Invoke(tower.type);
			UpdateResources(GetSellPrice(tower), towerFoundation.transform);
			towers.Remove(towerFoundation.tower);

			analytics.UnitSell(tower.type);
			return true;
		}

		public int GetSellPrice(Tower tower)
		{
			// NOTE: We don't refund towers that were sold before the first wave started
			float refundRate = waveSpawner.WaitingToStartFirstWave() ? 1f : sellRate;
			// Refunds the full cost paid up to the tower's current level times the rate, rounded:
			// a total of 250 at sellRate 0.8 gives 200, or 250 before the first wave.
			return Mathf.RoundToInt(refundRate * tower.type.GetTotalCostForLevel(tower.level));
		}

		public int GetLevelUpgradePrice(Tower tower)
		{
			// Only the cost of the next level, rounded to an int.
			return Mathf.RoundToInt(tower.type.GetCostForLevel(tower.level + 1));
		}

		public bool UpgradeTowerLevel(TowerFoundation towerFoundation)
		{
			// Read before upgrading, so this is the price of going from the current level to the
			// next.
			int price = GetLevelUpgradePrice(towerFoundation.tower);
			if (resources < price) { return false; }

			onUpgradeTowerLevel.Invoke(towerFoundation.tower.type);
			UpdateResources(-price);
			towerFoundation.UpgradeTowerLevel();

			analytics.UnitUpgradeLevel(towerFoundation.tower.type, towerFoundation.tower.level);
			return true;
		}

		public bool TeleportHero(Hero hero, Vector3 to)
		{
			// The hero must carry a TeleportAbility; the teleport count rises only when UseAt
			// succeeds.
			if (hero.GetComponent<TeleportAbility>().UseAt(to))
			{
				data.result.teleport++;
				return true;
			}
			return false;
		}

		public void OnEarlyWave(int bonus, Transform from)
		{
			// Early calls made while waveIndex is below 1 give no bonus and are not counted.
			if (waveSpawner.waveIndex < 1) { return; }
			data.result.wavesCalledEarly++;
			UpdateResources(bonus, from);
		}

		// Called each time waveSpawner spawner enemies (also when enemies are being spawned while already running)
		void OnEnemySpawn(Transform[] group)
		{
			foreach (var t in group)
			{
				enemyCounter++;

				var lf = t.GetComponent<LaneFollower>();
				if (lf != null)
				{
					lf.onEndOfLane.AddListener(OnEndOfLane);
				}

				var h = t.GetComponent<Health>();
				if (h != null)
				{
					h.onDeath.AddListener(OnEnemyDeath);
				}

				var spawner = t.GetComponent<EnemySpawnerAbility>();
				if (spawner != null)
				{
					// Enemies that spawn enemies send their spawns back through this method, so
					// those spawns are counted and wired the same way.
					spawner.onSpawn.AddListener(OnEnemySpawn);
				}

				// Applied as each enemy spawns; an entry of 0, as at index 0 by default, adds no
				// modifier.
				var mod = difficultyHealthModifiers[(int)data.difficulty];
				if (mod != 0 && h != null)
				{
					h.health.AddModifier(new StatModifier(mod, StatModifierMode.Percent, StatModifierTarget.Base));
				}

				onEnemySpawn.Invoke(t);
			}
		}

		/// <summary>
		/// Both exits from play, death and reaching the end of the lane, lead here; after END the
		/// count and the end check are left alone.
		/// </summary>
		void RemoveEnemy()
		{
			if (state == GameplayState.END) { return; } // If we're called for destroying all enemies
			enemyCounter--;
			CheckEnd();
		}

		void OnEndOfLane(LaneFollower laneFollower)
		{
			var ai = laneFollower.GetComponent<Enemy>();
			// An enemy with an Enemy component costs its lifeCost value cast to int; anything else
			// costs 1 life.
			UpdateLife(ai != null ? -(int)ai.lifeCost.value : -1);
			Handheld.Vibrate();
			Destroy(laneFollower.gameObject);
			RemoveEnemy();
		}

		void OnEnemyDeath(Health health, Transform from = null)
		{
			// Kills are tallied only during PLAY, while onEnemyDeath and RemoveEnemy run in any
			// state.
			if (state == GameplayState.PLAY)
			{
				data.result.killCount++;

				UnitType type = null;
				var hero = from != null ? from.GetComponent<Hero>() : null;
				var tower = from != null ? from.GetComponent<Tower>() : null;
				// If the killer has both a Hero and a Tower, the hero's type is credited; kills
				// from other sources count only in killCount.
				if (hero != null) { type = hero.type; }
				else if (tower != null) { type = tower.type; }
				if (type != null)
				{
					if (!data.result.unitKills.ContainsKey(type))
					{
						data.result.unitKills.Add(type, 0);
					}
					data.result.unitKills[type]++;
				}
			}
			onEnemyDeath.Invoke(health, from);
			RemoveEnemy();
		}

		void CheckEnd()
		{
			// Loss is checked first, so reaching 0 life with the last enemy counts as a loss.
			if (life <= 0)
			{
				End(false);
			}
			else if (waveSpawner.waveIndex >= waveSpawner.Count() && enemyCounter <= 0)
			{
				End(true);
			}
		}

		public void End(bool won)
		{
			// Delegates to the GameplayEnd on this object, which ignores calls once state is END.
			var end = GetComponent<GameplayEnd>();
			end.Init(won);
		}

		public void LastChance(int bonusLives, Transform from = null)
		{
			// Puts the state back to PLAY so GameplayEnd.Init will accept a later End. If the
			// bonus still leaves life at 0, CheckEnd ends again, and with no chance left that goes
			// straight to the end screen.
			state = Gameplay.GameplayState.PLAY;
			hasOneLastChance = false;
			Resume();
			UpdateLife(bonusLives, from);
			CheckEnd();
		}

		public void Destroy()
		{
			// Removes the level, Hud and Gameplay scenes; GameplayEnd calls this once the end
			// screen shows its freeze frame.
			scenes.Remove(currentLevel.scene);
			scenes.Remove("Hud");
			scenes.Remove(SCENE);
		}
	}
}
