/*
 * Hub section for the achievement list: it hooks the list's notification event in Awake, and
 * scrolls to the next collectable item on a double tap and when showing completes.
 */
using UnityEngine;
using LorvaTor.Injection;
using UnityEngine.Events;

namespace UI{
	public class Achievements : HubSection {

		public const int SECTION_INDEX = 4;

		[Header("Achievements")]
		public AchievementList achievements;

		protected override void Awake(){
			base.Awake();

			if(achievements != null){
				achievements.onNotificationAdd.AddListener(NotificationAdd);
			}
		}

		public override void OnDoubleTap(){
			achievements.ScrollToNextCollectable();
		}

		public override void ShowComplete (){
			base.ShowComplete ();
			ScrollToNextCollectable();
		}

		public bool ScrollToNextCollectable(){
			return achievements.ScrollToNextCollectable();
		}
	}
}
