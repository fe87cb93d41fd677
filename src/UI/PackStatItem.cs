/*
 * Fills one stat row of a pack description. It picks the icon and localization term for the
 * resource type, prefixes the row text with the amount or range, then activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class PackStatItem : MonoBehaviour {

		public enum Type { Towers, Heroes, Soft, Hard }

		[Header("Layout")]
		public Image icon;
		public I2.Loc.Localize title;

		[Header("Layout")]
		public Sprite heroesIcon;
		public Sprite towersIcon;
		public Sprite hardIcon;
		public Sprite softIcon;

		//Type.Towers, 15, 30

		public void Init (Type type, int min, int max)
		{
			//setup icon
			switch (type) {
				case Type.Hard :
					icon.sprite = hardIcon;
					title.SetTerm ("store_currency_hard");
					break;
				case Type.Soft :
					icon.sprite = softIcon;
					title.SetTerm ("store_currency_soft");
					break;
				case Type.Heroes :
					icon.sprite = heroesIcon;
					title.SetTerm ("cards_heroes");
					break;
				case Type.Towers :
					icon.sprite = towersIcon;
					title.SetTerm ("cards_towers");
					break;
			}

			// With min 15 and max 30 the prefix is "15-30  ". With min equal to max, say 5, it is
			// "5  ".
			if (min == max)
			 {
				AddToTerm (min + "  ");
			} else {
				AddToTerm (min + "-" + max + "  ");
			}

			gameObject.SetActive (true);
		}


		public void AddToTerm (string text)
		{
			Text c = title.GetComponent<Text> ();

			if (c == null)
				return;

			// Text is prepended to what the Text already shows. Nothing happens if the title has
			// no Text component.
			c.text = text + c.text;
		}
	}
}
