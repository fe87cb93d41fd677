/*
 * Shows the cloud conflict popup with one side per save. Each side gives the provider's localized
 * description, the device model, the updated ticks as a date, and the soft and hard amounts from
 * the saved wallet state. Picking a side passes that save and its provider to onSaveSelected.
 */
using UnityEngine;
using LorvaTor;

namespace App {
	public class SavePopups {

		public static void ShowConflict(Scenes scenes, Save save1, Save save2, SaveProvider provider1, SaveProvider provider2, System.Action<Save, SaveProvider> onSaveSelected) {
			UI.CloudConflictPopup.ShowConfirmPopup(scenes, (popup)=>{
				popup.title.SetTerm("save_conflict_title");
				popup.SetItem(
					UI.CloudConflictPopupItem.ProviderSide.Left,
					provider1.description.Localize(),
					save1.deviceModel,
					string.Empty + new System.DateTime(save1.updated),
					(int) save1.Get<WalletState>("wallet").soft,
					(int) save1.Get<WalletState>("wallet").hard,
					0,
					()=>{
						onSaveSelected(save1, provider1);
					}
				);
				popup.SetItem(
					UI.CloudConflictPopupItem.ProviderSide.Right,
					provider2.description.Localize(),
					save2.deviceModel,
					string.Empty + new System.DateTime(save2.updated),
					(int) save2.Get<WalletState>("wallet").soft,
					(int) save2.Get<WalletState>("wallet").hard,
					0,
					()=>{
						onSaveSelected(save2, provider2);
					}

				);
			});

		} 
	}
}
