/*
 * A single-button notice popup. Show pushes the scene and, once it has loaded, adds the caller's
 * OnOk handler and then passes the popup to OnPopup for setup.
 */
using System;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

namespace UI
{
	public class InformationPopup : BasePopupScene
	{
		public const string SCENE = "InformationPopup";
		public Action<InformationPopup> onOk;

		public Localize title;
		public Localize description;
		public Localize ok;

		/// <summary>
		/// When false, Ok only invokes the callback and the popup stays open.
		/// </summary>
		public bool hideOnOk = true;



		public static void Show(LorvaTor.Scenes scenes, Action<InformationPopup> OnOk, Action<InformationPopup> OnPopup = null)
		{
			scenes.Push(InformationPopup.SCENE, result =>
			{
				InformationPopup popup = result.controller as InformationPopup;
				popup.onOk += OnOk;
				if (OnPopup != null) OnPopup(popup);
			});
		}

		protected override void Start()
		{
	 		base.Start();
		}

		public void Ok()
		{
			if (onOk != null) onOk(this);

			if (hideOnOk)
				visibility.Hide();
		}
	} 
}
