/*
 * A pickup counts down its delay and then collects itself, through gameplay when that is injected
 * and otherwise directly. Pick runs at most once per StartAutoPick: it plays the sound, shrinks
 * the object and then hands it to FastDestroy.
 */
using UI;
using UnityEngine;
using LorvaTor.Injection;
using DG.Tweening;

namespace App
{
	public class ResourcePickup : MonoBehaviour
	{
		public AudioClip pickUpSound;
		public int amount = 1;
		public float autoPickDelay = 10;
		
		[HideInInspector]
		public ResourcePickup prefab;
		
		private bool picked;
		private float timeLeft;

		[Inject(required: false)]
		private Sound.GameSound gameSound;
		[Inject(required: true)]
		private Gameplay gameplay;

		private void Start()
		{
			Injector.Inject(this);
		}
		
		public void StartAutoPick(int amount, float autoPickDelay = -1)
		{
			picked = false;
			this.amount = amount;
			// A value of -1 means the delay set on the component is used instead. Without any
			// call, timeLeft starts at 0, so the first Update picks the object up.
			timeLeft = autoPickDelay != -1 ? autoPickDelay : this.autoPickDelay;
		}
		
		private void Update()
		{
			timeLeft -= Time.deltaTime;
			
			if (timeLeft < 0)
			{
				// The infinite time left makes the countdown fire only once.
				timeLeft = float.PositiveInfinity;
				AutoPick();
			}
		}
		
		public void AutoPick()
		{
			if (gameplay != null)
			{
				gameplay.PickupResource(this);
			}
			else
			{
				Pick();
			}
		}
		
		public bool Pick()
		{
			if(picked)
				return false;
			
			picked = true;
			if (gameSound != null)
				gameSound.Play(pickUpSound, gameObject);

			transform.DOScale(0, 0.8f).SetEase(Ease.OutBack).OnComplete(Remove);
			
			return true;
		}
		
		private void Remove()
		{
			this.FastDestroy(prefab);
		}
	}
}
