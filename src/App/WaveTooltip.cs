/*
 * Shows a tooltip that follows the given indicator's rect each frame, within a maximum anchor
 * offset of 120 by 120. It also rewrites the current bonus text each frame. destroyOnHide is false
 * so the same tooltip can be shown again, and raycastTarget lets the background take the clicks
 * that the manager listens for.
 */
using UnityEngine;
using LorvaTor.Injection;
using DG.Tweening;
using UI;

namespace App
{
	public class WaveTooltip : UI.Tooltip
	{
		[Header("Wave Tooltip")]
		public ResourceCounter counter;
		public WaveEnemies icons;
		public bool isFirstWave;

		[Inject(required: false)]
		private Gameplay gameplay;
		
		private RectTransform follow;
		private Vector2 maxAnchorOffset = new Vector2(120, 120);

		private void Start()
		{
			Injector.Inject(this);
			
			destroyOnHide = false;
			background.raycastTarget = true;
		}

		private void Update()
		{
			if (follow != null)
			{
				SetPositionFrom(follow, maxAnchorOffset);
			}

			SetBonus();
		}

		public void Show(WaveIndicator indicator)
		{
			follow = indicator.GetComponent<RectTransform>();
			
			if (icons != null)
			{
				icons.Init(indicator.input);
			}
						
			Show();
		}
		
		private void SetBonus()
		{
			if (counter == null)
				return;
			
			// This reads gameplay without a check, so the optional injection has to have succeeded
			// whenever counter is set.
			counter.SetText("+" + gameplay.waveSpawner.GetCurrentBonus());
		}
	}
}
