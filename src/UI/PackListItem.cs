using App;
using LorvaTor;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A pack slot of the Packs section. Its status follows its pack: EMPTY without one, IDLE while
	/// the pack waits to be unlocked, WAITING while its timer runs (the timer view counts down and the
	/// counter shows the speed-up price in hard currency), READY once the timer is over.
	/// </summary>
	public class PackListItem : BaseListItem
	{
		[Header("Pack")]
		[Tooltip("Parent of the footers; its third child is the idle footer's unlock button")]
		public Transform footer;
		public TimerView timerView;

		[ReadOnly]
		public int slot = -1;

		public PackItem packItem;

		protected override void Awake()
		{
			defaultStatus = Status.EMPTY;
			base.Awake();

			if (timerView != null)
				timerView.onComplete.AddListener(UpdateStatus);
		}

		void Update()
		{
			if (status == Status.WAITING && counter != null)
				counter.SetValue(packItem.GetAcceleratePrice());
		}

		public void SetPackItem(PackItem packItem)
		{
			if (this.packItem != null)
			{
				this.packItem.onStartUnlock.RemoveListener(OnPackChange);
				this.packItem.onAccelerate.RemoveListener(OnPackChange);
			}

			this.packItem = packItem;
			data = null;

			if (packItem != null)
			{
				packItem.onStartUnlock.AddListener(OnPackChange);
				packItem.onAccelerate.AddListener(OnPackChange);

				if (packItem.packRef != null)
					data = new Data(packItem.packRef.id, App.Localization.GetPack(packItem.packRef), packItem.packRef.icon, packItem);
			}

			if (image != null)
				image.enabled = data != null;
			if (title != null)
				title.gameObject.SetActive(data != null);

			UpdateContent();
			UpdateStatus();
		}

		void OnPackChange(PackItem packItem)
		{
			UpdateStatus();
		}

		public override void UpdateStatus()
		{
			if (packItem == null)
			{
				status = Status.EMPTY;
			}
			else if (packItem.IsReadyToOpen())
			{
				status = Status.READY;
			}
			else if (packItem.IsUnlocking())
			{
				status = Status.WAITING;
				if (timerView != null)
					timerView.SetState(packItem.timer);
			}
			else
			{
				status = Status.IDLE;
			}

			SetFooter(status);
		}
	}
}
