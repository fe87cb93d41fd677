using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
	/// <summary>
	/// A list of cells made from Data: AddItems clones itemPrefab (a cell kept in the list as a
	/// template) once per Data, next to it, and sends the cells' actions to OnItemAction.
	/// onNotificationAdd carries changes of the list's badge count.
	/// </summary>
	public class BaseList : MonoBehaviour
	{
		public class NotificationEvent : UnityEvent<int> { }

		[Header("List")]
		public BaseListItem itemPrefab;

		[Inject]
		protected Scenes scenes;

		protected List<BaseListItem> items = new List<BaseListItem>();

		[Header("Events")]
		public NotificationEvent onNotificationAdd = new NotificationEvent();

		protected virtual void Awake()
		{
			Injector.Inject(this);
		}

		public void AddItems(List<BaseListItem.Data> dataItems)
		{
			Transform parent = itemPrefab.transform.parent != null ? itemPrefab.transform.parent : transform;

			foreach (BaseListItem.Data data in dataItems)
			{
				var item = Instantiate(itemPrefab.gameObject).GetComponent<BaseListItem>();
				item.transform.SetParent(parent, false);
				item.gameObject.SetActive(true);

				item.data = data;
				item.onAction = OnItemAction;
				item.Init();
				items.Add(item);
			}
		}

		protected virtual void OnItemAction(BaseListItem listItem)
		{
		}
	}
}
