/*
 * Holds a list of UpgradeItem rows: Add instantiates the prefab under this transform and starts
 * its animation, and Empty destroys every child, which also runs in Start.
 */
using UnityEngine;

namespace UI
{
	public class UpgradesBox : MonoBehaviour
	{
		public GameObject statPrefab;

		void Start()
		{
			Empty();
		}

		public void Add(App.Stat stat, float difference) {
			var go = Instantiate(statPrefab);
			// Passing false keeps the prefab's local layout instead of its world position.
			go.transform.SetParent(transform, false);
			go.SetActive(true);
			var item = go.GetComponent<UpgradeItem>();
			item.UpdateInfo(stat, difference);
		}

		public void Empty() {
			foreach (Transform child in transform) {
				Destroy(child.gameObject);
			}
		}
	}
}
