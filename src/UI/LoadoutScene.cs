using System;
using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The scene "Loadout", before a level: the towers and heroes taken into it (App.Loadout), and
	/// its difficulty. A tap on a unit of the lists puts it in the first free slot, or takes it out
	/// when it is already in; a tap on a slot empties it. Locked units cannot be taken, and units
	/// imposed by the mission (see InitMissionLoadout) cannot be changed. The info box shows what the
	/// chosen difficulty brings. Play keeps the choices and changes to the Gameplay scene; closing
	/// the scene instead drops the mission accepted for it and its imposed loadout.
	/// </summary>
	public class LoadoutScene : BasePopupScene
	{
		public const string SCENE = "Loadout";

		/// <summary>
		/// One button per difficulty, in Level.Difficulty order. Difficulties still locked for the
		/// level (Level.isDifficultyUnlocked) cannot be chosen, nor any other than a fixed one.
		/// </summary>
		[Serializable]
		public class DifficultySelect
		{
			public Button[] buttons;

			[ReadOnly]
			public Level.Difficulty current;
			[ReadOnly]
			public bool isFixed;

			private Level level;

			public void Init(Level level, Level.Difficulty preferred)
			{
				this.level = level;
				isFixed = false;
				current = level.isDifficultyUnlocked(preferred) ? preferred : Level.Difficulty.easy;
				UpdateButtons();
			}

			public bool Select(Level.Difficulty difficulty)
			{
				if (isFixed || !level.isDifficultyUnlocked(difficulty))
					return false;

				current = difficulty;
				UpdateButtons();
				return true;
			}

			public void SetFixed(Level.Difficulty difficulty)
			{
				current = difficulty;
				isFixed = true;
				UpdateButtons();
			}

			void UpdateButtons()
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					var difficulty = (Level.Difficulty)i;
					buttons[i].interactable = difficulty == current || (!isFixed && level.isDifficultyUnlocked(difficulty));
				}
			}
		}

		/// <summary>
		/// What a difficulty brings: lives, starting resources, waves and the level's preview.
		/// </summary>
		[Serializable]
		public class InfoBox
		{
			public Text lives;
			public Text resources;
			public Text waves;
			public Image preview;

			public void UpdateInfos(DifficultyParameters parameters)
			{
				lives.text = parameters.life.ToString();
				resources.text = parameters.resources.ToString();
				waves.text = parameters.WavesCount().ToString();

				if (preview != null && parameters.previewImg != null)
					preview.sprite = parameters.previewImg;
			}
		}

		[Header("Loadout")]
		public DifficultySelect difficulty = new DifficultySelect();
		public InfoBox info = new InfoBox();
		public Button playButton;

		[Header("Units")]
		public WorkshopListItem[] towerSlots;
		public WorkshopListItem[] heroSlots;
		[Tooltip("Template of a unit card, cloned into the lists")]
		public WorkshopListItem unitPrefab;
		public RectTransform towerList;
		public RectTransform heroList;

		[ReadOnly]
		public bool imposedTowers;
		[ReadOnly]
		public bool imposedHeroes;

		[Inject(false)]
		private Loadout loadout;
		[Inject(false)]
		private Workshop workshop;
		[Inject(false)]
		private MissionManager missions;

		private Level level;
		private bool playing;

		protected override void Awake()
		{
			base.Awake();

			for (int i = 0; i < difficulty.buttons.Length; i++)
			{
				var d = (Level.Difficulty)i;
				difficulty.buttons[i].onClick.AddListener(() => SelectDifficulty(d));
			}

			for (int i = 0; i < towerSlots.Length; i++)
			{
				int slot = i;
				towerSlots[i].onSelect = item => OnTowerSlot(slot);
			}

			for (int i = 0; i < heroSlots.Length; i++)
			{
				int slot = i;
				heroSlots[i].onSelect = item => OnHeroSlot(slot);
			}

			playButton.onClick.AddListener(Play);
			unitPrefab.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			level = gameData.level;
			difficulty.Init(level, gameData.lastDifficulty);

			if (missions.CurrentMission != null)
			{
				new InitMissionLoadout().Execute(this);
			}
			else
			{
				if (loadout.IsTemporary())
					loadout.Revert();

				info.UpdateInfos(level.GetParameters(difficulty.current));
			}

			workshop.UpdateStates();

			foreach (TowerType tower in loadout.allTowers.list)
				AddUnit(towerList, tower);

			foreach (HeroType hero in loadout.allHeroes.list)
				AddUnit(heroList, hero);

			UpdateSlots();
		}

		void AddUnit(RectTransform list, UnitType unitType)
		{
			var item = Instantiate(unitPrefab.gameObject).GetComponent<WorkshopListItem>();
			item.transform.SetParent(list, false);
			item.name = unitType.id;
			item.gameObject.SetActive(true);
			item.SetUnit(unitType, GetState(unitType));
			item.onSelect = OnUnit;
		}

		UnitType.UnitState GetState(UnitType unitType)
		{
			return loadout.forceAvailable ? unitType.state.GetUnlocked() : unitType.state;
		}

		void SelectDifficulty(Level.Difficulty selected)
		{
			if (difficulty.Select(selected))
				info.UpdateInfos(level.GetParameters(selected));
		}

		void OnUnit(WorkshopListItem item)
		{
			TowerType tower = item.unitType as TowerType;
			if (tower != null && !imposedTowers)
				Toggle(loadout.towers, tower, item);

			HeroType hero = item.unitType as HeroType;
			if (hero != null && !imposedHeroes)
				Toggle(loadout.heroes, hero, item);
		}

		void Toggle<T>(LoadoutList<T> list, T unit, WorkshopListItem item) where T : UnitType
		{
			if (GetState(unit).IsLocked())
			{
				Animations.feedback.Error(item.transform);
				return;
			}

			int index = list.GetList().IndexOf(unit);
			if (index < 0)
				index = list.GetList().IndexOf(null);

			if (index < 0)
			{
				Animations.feedback.Error(item.transform);
				return;
			}

			list[index] = list[index] == unit ? null : unit;
			OnLoadoutChange();
		}

		void OnTowerSlot(int slot)
		{
			if (imposedTowers)
				return;

			loadout.towers[slot] = null;
			OnLoadoutChange();
		}

		void OnHeroSlot(int slot)
		{
			if (imposedHeroes)
				return;

			loadout.heroes[slot] = null;
			OnLoadoutChange();
		}

		void OnLoadoutChange()
		{
			if (!loadout.IsTemporary())
				loadout.Save();

			UpdateSlots();
		}

		void UpdateSlots()
		{
			for (int i = 0; i < towerSlots.Length; i++)
				SetSlot(towerSlots[i], loadout.towers[i]);

			for (int i = 0; i < heroSlots.Length; i++)
				SetSlot(heroSlots[i], loadout.heroes[i]);
		}

		void SetSlot(WorkshopListItem slot, UnitType unitType)
		{
			slot.SetUnit(unitType, unitType != null ? GetState(unitType) : null);
		}

		void Play()
		{
			if (playing)
				return;

			playing = true;
			gameData.difficulty = difficulty.current;
			gameData.lastDifficulty = difficulty.current;

			if (!loadout.IsTemporary())
				loadout.Save();

			scenes.Change("Gameplay", null, "Loading");
		}

		protected override void OnHide()
		{
			base.OnHide();

			if (playing)
				return;

			if (missions.CurrentMission != null)
				missions.ClearMission();

			if (loadout.IsTemporary())
				loadout.Revert();
		}
	}
}
