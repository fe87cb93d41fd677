/*
 * Shows a short-lived connection warning that fades in, holds, fades out and destroys itself, and
 * offers a blocking connectivity check. A static reference allows only one callout at a time:
 * SpawnNoConnection returns early while one exists, Awake sets it, and End clears it. The tweens
 * run on unscaled time, so they play even when Time.timeScale is 0.
 */
using UnityEngine;
using DG.Tweening;
using System.Net;
using System.IO;
using DG.Tweening.Core;

namespace UI
{
	public class ConnectionCallout : MonoBehaviour
	{
		const string WEBSITE_TEST = "http://google.com";
		static ConnectionCallout current;
		public CanvasGroup group;

		public static void SpawnNoConnection(ConnectionCallout prefab, Transform container, bool setToCenter = true)
		{
			if (prefab == null || container == null || current != null) return;

			var call = Instantiate(prefab.gameObject).transform;
			call.SetParent(container, setToCenter);
			if (setToCenter)
			{
				// Uses the centre of a 1024x768 screen when Screen.width is zero; otherwise it
				// uses the real screen centre, so 1920x1080 gives (960, 540).
				var width = 1024f / 2f;
				var height = 768f / 2f;
				if (Screen.width != 0)
				{
					width = Screen.width / 2f;
					height = Screen.height / 2f;
				}
				call.position = new Vector3(width, height, 0f);
			}
		}

		/// <summary>
		/// Blocks the calling thread for a full HTTP request. It returns true only when
		/// reachability is not NotReachable and the request yields a status from 200 to 298 with no
		/// exception. GetResponse throws on error statuses, and the catch turns that into an empty
		/// string, which means false.
		/// </summary>
		public static bool IsConnected()
		{
			//First check is the internetReachability
			if (Application.internetReachability == NetworkReachability.NotReachable) return false;

			return RunConnectionTest() != string.Empty;
		}

		static string RunConnectionTest()
		{
			string connection = string.Empty;

			var request = (HttpWebRequest)WebRequest.Create(WEBSITE_TEST);

			try
			{
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					bool valid = (int)response.StatusCode >= 200 && (int)response.StatusCode < 299;
					if (valid)
					{
						using (var reader = new StreamReader(response.GetResponseStream()))
						{
							// Reads at most 80 characters into a fixed buffer and appends all 80
							// slots, so any successful read produces a non-empty string.
							char[] data = new char[80];
							reader.Read(data, 0, data.Length);

							foreach (var c in data)
							{
								connection += c;
							}
						}
					}
				}
			}
			catch
			{
				return string.Empty;
			}

			return connection;
		}

		void Awake()
		{
			current = this;
			ShowAndHide();
		}

		void ShowAndHide()
		{
			if (group != null) group.alpha = 0f;

			float inTime = 0.3f;
			float showTime = 2.25f;
			float outTime = 1.25f;

			Animations.pop.PopIn(group.transform, inTime).SetUpdate(true);
			group.DOFade(1, inTime).SetEase(Ease.InOutSine).SetUpdate(true);
			// The fade-out starts 2.25 s after the tweens begin, so full opacity lasts about 1.95
			// s after the 0.3 s fade-in. Its completion calls End.
			group.DOFade(0, outTime).SetEase(Ease.InOutSine).SetDelay(showTime).SetUpdate(true).OnComplete(() => { End(); });
		}

		void End()
		{
			current = null;
			Destroy(gameObject);
		}
	}
}
