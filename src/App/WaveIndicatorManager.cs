/*
 * Shows one wave indicator per lane for the wave that is ready to start, using the spawner's ready
 * and start events. Selecting an indicator shows the right tooltip, whose button click is
 * forwarded to the selected indicator. Confirming an indicator calls the wave early through the
 * spawner. pendingWave blocks further selections and confirmations until the spawner reports the
 * next ready wave, and starting a wave hides every indicator and clears the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;

namespace App
{
	public class WaveIndicatorManager : MonoBehaviour
	{
		public WaveIndicator waveIndicatorPrefab;
		public WaveTooltip tooltip;
		public WaveTooltip firstWaveTooltip;
		
		[LorvaTor.ReadOnly]
		public List<WaveIndicator> indicators = new List<WaveIndicator>();
		[LorvaTor.ReadOnly]
		public Wave currentWave;
		
		[Inject(required: false)]
		private Gameplay gameplay;
		
		private WaveSpawner spawner;
		private WaveTooltip currentTooltip;
		private WaveIndicator selected;
		private bool pendingWave;

		private void Start()
		{
			Injector.Inject(this);
			
			spawner = gameplay.waveSpawner;
			spawner.onWaveStart.AddListener(OnWaveStart);
			spawner.onWaveReady.AddListener(OnWaveReady);

			// If the first wave does not wait, its indicators are shown right away, since no ready
			// event is expected for it.
			if (!spawner.firstWavePaused)
			{
				Wave firstWave = spawner.GetFirstWave();
				OnWaveReady(firstWave);
			}
		}

		private void OnWaveStart(Wave wave)
		{
			foreach (WaveIndicator indicator in indicators)
			{
				indicator.Hide();
			}
			indicators.Clear();
			HideTooltip();
		}
		
		private void OnWaveReady(Wave wave)
		{
			pendingWave = false;

			// Repeated ready events for the same wave are ignored, so indicators are not
			// duplicated.
			if (wave == currentWave)
				return;
			
			currentWave = wave;
			
			Dictionary<string, WaveInput> lanesInputs = GetLanesInputs(wave);

			foreach (string laneName in lanesInputs.Keys)
			{
				WaveIndicator indicator = Instantiate(waveIndicatorPrefab);
				indicator.waveIndex = spawner.waveIndex;
				Add(indicator);
				indicator.Init(lanesInputs[laneName]);
			}
		}

		private void Add(WaveIndicator indicator)
		{
			indicator.transform.SetParent(transform);
			indicator.onSelect.AddListener(OnIndicatorSelected);
			indicator.onConfirm.AddListener(OnIndicatorConfirm);
			indicators.Add(indicator);
		}
		
		private void OnIndicatorSelected(WaveIndicator indicator)
		{
			if (pendingWave)
				return;
			
			if (selected != indicator)
				ClearSelection();
			
			selected = indicator;
			// Before the first wave, which has index 0, the dedicated first-wave tooltip is used.
			currentTooltip = gameplay.waveSpawner.waveIndex == 0 ? firstWaveTooltip : tooltip;
			currentTooltip.Show(indicator);
			
			// Removing the listener before adding it keeps exactly one click listener registered
			// on the tooltip button.
			currentTooltip.GetComponent<Button>().onClick.RemoveListener(OnTooltipClick);
			currentTooltip.GetComponent<Button>().onClick.AddListener(OnTooltipClick);
		}
		
		private void OnTooltipClick()
		{
			if (selected == null)
				return;
			
			selected.Click();
		}
		
		private void OnIndicatorConfirm(WaveIndicator indicator)
		{
			if (pendingWave)
				return;
			
			pendingWave = true;
			
			spawner.CallEarly(transform);
			HideTooltip();
		}
		
		public void ClearSelection()
		{
			// A locked selection stays selected.
			if (selected == null || selected.isLocked)
				return;

			selected.isConfirming = false;
			HideTooltip();
			selected = null;
		}

		private void HideTooltip()
		{
			if (currentTooltip == null)
				return;
			
			currentTooltip.GetComponent<Button>().onClick.RemoveListener(OnTooltipClick);
			currentTooltip.Hide();
			currentTooltip = null;
		}
		
		/// <summary>
		/// Groups the spawns by lane name and counts units per enemy type in each lane. Example:
		/// one lane with units of types X, X and Y gives enemyTypes [X, Y] with counts X=2 and Y=1.
		/// The lane is null when no Lane has that name.
		/// </summary>
		private Dictionary<string, WaveInput> GetLanesInputs(Wave wave)
		{
			Dictionary<string, WaveInput> dictionary = new Dictionary<string, WaveInput>();
			
			foreach (WaveSpawn spawn in wave.spawns)
			{
				WaveInput waveInput = dictionary.ContainsKey(spawn.lane) ? dictionary[spawn.lane] : null;
				
				if (waveInput == null)
				{
					waveInput = new WaveInput();
					
					waveInput.lane = Lane.GetLane(spawn.lane);
					dictionary.Add(spawn.lane, waveInput);
				}
				
				foreach (LaneFollower unit in spawn.units)
				{
					EnemyType type = unit.GetComponent<Enemy>().type;

					if (!waveInput.enemyTypes.Contains(type))
					{
						waveInput.enemyTypes.Add(type);
						waveInput.enemyCounts[type] = 1;
					}
					else
					{
						waveInput.enemyCounts[type] += 1;
					}
				}
				
				waveInput.spawns.Add(spawn);
			}
			
			return dictionary;
		}
	}
}
