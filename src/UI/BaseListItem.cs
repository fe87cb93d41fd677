using System;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// A cell of a list, made from a Data. Its footer follows its status: SetFooter shows the footer
	/// of a status and hides the others. A click on a footer's button raises onAction, which the list
	/// sets.
	/// </summary>
	public class BaseListItem : MonoBehaviour
	{
		public enum Status { BUY, EMPTY, IDLE, WAITING, READY }

		/// <summary>
		/// What a cell shows: its name, its title's term, its image, and the object behind it.
		/// </summary>
		public class Data
		{
			public string name;
			public string locale;
			public Sprite image;
			public object data;

			public Data(string name, string locale, Sprite image, object data)
			{
				this.name = name;
				this.locale = locale;
				this.image = image;
				this.data = data;
			}
		}

		[Serializable]
		public class Footers
		{
			public RectTransform buy;
			public RectTransform empty;
			public RectTransform idle;
			public RectTransform waiting;
			public RectTransform ready;

			public RectTransform Get(Status status)
			{
				switch (status)
				{
					case Status.BUY: return buy;
					case Status.EMPTY: return empty;
					case Status.IDLE: return idle;
					case Status.WAITING: return waiting;
					default: return ready;
				}
			}
		}

		[Header("Layout")]
		public I2.Loc.Localize title;
		public Image image;
		public ResourceCounter counter;
		public Footers footers = new Footers();
		[ReadOnly]
		public RectTransform currentFooter;

		[Header("Content")]
		public string locale;
		public Status defaultStatus;
		[ReadOnly]
		public Status status;

		public Data data;
		public UnityAction<BaseListItem> onAction;

		protected virtual void Awake()
		{
			status = defaultStatus;

			foreach (Status s in Enum.GetValues(typeof(Status)))
			{
				RectTransform footer = footers.Get(s);
				if (footer == null)
					continue;

				footer.gameObject.SetActive(false);

				Button footerButton = footer.GetComponent<Button>();
				if (footerButton != null)
					footerButton.onClick.AddListener(OnButtonClick);
			}
		}

		protected virtual void Start()
		{
			UpdateContent();
			UpdateStatus();
		}

		protected virtual void OnButtonClick()
		{
			if (onAction != null)
				onAction(this);
		}

		/// <summary>
		/// Called by the list once data is set.
		/// </summary>
		public virtual void Init()
		{
			if (data != null && !string.IsNullOrEmpty(data.name))
				name = data.name;
		}

		public virtual void UpdateStatus()
		{
			SetFooter(status);
		}

		public virtual void UpdateContent()
		{
			if (data == null)
				return;

			if (image != null && data.image != null)
				image.sprite = data.image;

			if (!string.IsNullOrEmpty(data.locale))
				locale = data.locale;

			if (title != null && !string.IsNullOrEmpty(locale) && title.Term != locale)
				title.SetTerm(locale);
		}

		public void SetFooter(Status status)
		{
			RectTransform footer = footers.Get(status);
			if (footer == currentFooter)
				return;

			if (currentFooter != null)
				currentFooter.gameObject.SetActive(false);

			currentFooter = footer;

			if (currentFooter != null)
				currentFooter.gameObject.SetActive(true);
		}
	}
}
