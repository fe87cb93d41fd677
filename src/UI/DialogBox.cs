using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The tutorial's speech bubble beside its character. Show takes one or more I2 terms and shows
	/// them one page at a time; messageIndex is the page shown, from 1. TryNext moves to the next page
	/// (OnChange) or, after the last one, hides the bubble; OnHide fires once the bubble is gone. A
	/// tap on the bubble raises OnBubbleClick and turns the page while pages remain.
	/// </summary>
	public class DialogBox : MonoBehaviour
	{
		[Header("Layout")]
		public Button button;
		public Localize text;
		public Image character;
		[Tooltip("Shown while taps anywhere turn the pages")]
		public GameObject nextIndicator;

		[ReadOnly]
		public int messageIndex;
		[ReadOnly]
		public bool isShown;

		[Header("Events")]
		public UnityEvent OnChange = new UnityEvent();
		public UnityEvent OnHide = new UnityEvent();
		public UnityEvent OnBubbleClick = new UnityEvent();

		private List<string> messages = new List<string>();

		void Awake()
		{
			button.onClick.AddListener(OnButtonClick);

			if (!isShown)
				gameObject.SetActive(false);
		}

		public void Show(string term, bool blocking)
		{
			Show(new List<string> { term }, blocking);
		}

		public void Show(List<string> terms, bool blocking)
		{
			messages = new List<string>(terms);
			messageIndex = 1;
			text.SetTerm(messages[0]);

			if (nextIndicator != null)
				nextIndicator.SetActive(blocking);

			if (!isShown)
			{
				isShown = true;
				Animations.pop.PopIn(transform);
			}
		}

		public void Hide()
		{
			if (!isShown)
				return;

			isShown = false;
			Animations.pop.PopOut(transform, 0.2f, 0, false).OnComplete(HideComplete);
		}

		void HideComplete()
		{
			if (isShown)
				return;

			gameObject.SetActive(false);
			OnHide.Invoke();
		}

		public void SetInteractable(bool interactable)
		{
			button.interactable = interactable;
		}

		/// <summary>
		/// False when there is nothing to move on from (the bubble is hidden).
		/// </summary>
		public bool TryNext()
		{
			if (!isShown)
				return false;

			if (messageIndex < messages.Count)
			{
				messageIndex++;
				text.SetTerm(messages[messageIndex - 1]);
				OnChange.Invoke();
			}
			else
			{
				Hide();
			}

			return true;
		}

		/// <summary>
		/// Whether a tap still has something to do: a next page, or closing the last one.
		/// </summary>
		public bool HasNext()
		{
			return isShown;
		}

		void OnButtonClick()
		{
			OnBubbleClick.Invoke();

			if (isShown && messageIndex < messages.Count)
				TryNext();
		}
	}
}
