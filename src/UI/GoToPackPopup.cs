/*
 * A popup that shows one of its configured messages and reports which choice closed it. Awake
 * hides every message's objects and both texts. Set stores up to three callbacks and activates the
 * chosen message. Positive and Negative record the choice and close the popup. Once the hide
 * finishes, one matching callback runs: positive, negative, or cancel when neither button closed
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using I2.Loc;

namespace UI
{
	public class GoToPackPopup : BasePopupScene
	{
		public const string SCENE = "GoToPackPopup";

		[Header("Layout")]
		public Localize title;
		public Localize description;

		public UnityAction positiveCallback;
		public UnityAction negativeCallback;
		public UnityAction cancelCallback;

		/// <summary>
		/// Stays 0 when the popup is closed some other way, which selects the cancel callback.
		/// </summary>
		private int optionClicked = 0; // 0 none, 1 positive, -1 negative 

		[Header("Messages")]
		public Message achievement = new Message();
		public Message levelSelect = new Message();

		protected override void Awake()
		{
			base.Awake();
			DeactivateAllObjs();
		}

		public void Set(Message message, UnityAction onPositive = null, UnityAction onNegative = null, UnityAction onCancel = null)
		{
			this.positiveCallback = onPositive;
			this.negativeCallback = onNegative;
			this.cancelCallback = onCancel;

			SetMessage(message);
		}

		/// <summary>
		/// This only activates objects; the objects of other messages stay as Awake left them.
		/// </summary>
		public void SetMessage(Message message)
		{
			title.SetTerm(message.titleTerm);
			description.SetTerm(message.descriptionTerm);

			title.gameObject.SetActive(true);
			description.gameObject.SetActive(true);

			foreach (GameObject obj in message.objList)
			{
				obj.SetActive(true);
			}
		}

		public void Positive()
		{
			optionClicked = 1;
			Close();
		}

		public void Negative()
		{
			optionClicked = -1;
			Close();
		}

		protected void DeactivateAllObjs()
		{
			DeactivateObjs(achievement);
			DeactivateObjs(levelSelect);
			title.gameObject.SetActive(false);
			description.gameObject.SetActive(false);
		}

		protected void DeactivateObjs(Message message)
		{
			foreach (GameObject obj in message.objList)
			{
				obj.SetActive(false);
			}
		}

		/// <summary>
		/// Callbacks wait until the hide animation has finished, and a null callback is simply
		/// skipped.
		/// </summary>
		protected override void OnHideComplete()
		{
			base.OnHideComplete();
			if (optionClicked > 0)
			{
				if (positiveCallback != null)
				{
					positiveCallback();
				}
			}
			else if (optionClicked < 0)
			{
				if (negativeCallback != null)
				{
					negativeCallback();
				}
			}
			else
			{
				if (cancelCallback != null)
				{
					cancelCallback();
				}
			}
		}

		/// <summary>
		/// Localization term keys for the title and description, plus the objects shown alongside
		/// them.
		/// </summary>
		[System.Serializable]
		public class Message
		{
			public string titleTerm;
			public string descriptionTerm;
			public GameObject[] objList;
		}
	}
}
