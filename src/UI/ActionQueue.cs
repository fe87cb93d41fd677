using System.Collections.Generic;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
	/// <summary>
	/// Runs queued actions one at a time: each action calls EndItem when it is done, which starts the
	/// next. onQueueCompleted fires once the queue is empty.
	/// </summary>
	public class ActionQueue : MonoBehaviour
	{
		[Header("Events")]
		public UnityEvent onQueueCompleted = new UnityEvent();

		[ReadOnly]
		public Transform current;
		[ReadOnly]
		public bool isPlaying;

		private Queue<KeyValuePair<UnityAction, Transform>> items = new Queue<KeyValuePair<UnityAction, Transform>>();

		/// <summary>
		/// target is the object the action plays on.
		/// </summary>
		public void Add(UnityAction action, Transform target)
		{
			items.Enqueue(new KeyValuePair<UnityAction, Transform>(action, target));
		}

		public void Play()
		{
			if (!isPlaying)
				Next();
		}

		public void EndItem()
		{
			if (isPlaying)
				Next();
		}

		void Next()
		{
			if (items.Count == 0)
			{
				isPlaying = false;
				current = null;
				onQueueCompleted.Invoke();
				return;
			}

			isPlaying = true;
			var item = items.Dequeue();
			current = item.Value;
			item.Key();
		}
	}
}
