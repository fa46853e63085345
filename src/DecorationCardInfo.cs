/*
 * Fills a decoration card's preview, setting icon, name, maintenance bar and owned count from a
 * DecorationItem. Refresh redraws it from the stored item.
 */
using UnityEngine;
using System;
using System.Linq;

public class DecorationCardInfo : MonoBehaviour {

	public tk2dSprite decorationPreview;
	public tk2dSprite settingIcon;
	public tk2dTextMesh decorName;
	public tk2dTextMesh decorCount;
	public GetTextFromFile maintenance;
	public tk2dUIProgressBar progressbar;
	public GameObject button;
	public tk2dSlicedSprite settingFrame;

	public DecorationItem decor;

	public void SetDecoration(DecorationItem item){
		decor = item;
		// Maintenance is a percentage, so 60 shows as 0.6 on the bar.
		progressbar.Value = ((float)decor.maintenance)/100f;
		maintenance.SetTextWithIndex (0, " ^0" + item.maintenance.ToString () + "%");
		// Counts inventory items with the same decor_id that still have maintenance above zero.
		int countOfDecorProps = GlobalVars.Instance.inventory.GetDecorationItems().Count(t=>t.decor_id == item.decor_id && t.maintenance > 0);
		decorCount.text = Utils.FindTextInLocKit ("menu_casting_decorno") + " " + countOfDecorProps;

		string name = "d_" + item.decor_id;
		decorationPreview.SetSprite(name);
		settingIcon.SetSprite (item.setting.ToString ().ToLower ());
		// There is no break, so the last matching entry sets the name. With no match, the previous
		// text stays.
		foreach (var props in GlobalVars.Instance.decorParams) {
			if(props.decorId == item.decor_id){
				decorName.text = props.decorName;
			}
		}
		settingFrame.color = Utils.GetColorFromRarity (decor.rarity);
	}

	public void Refresh(){
		// Needs SetDecoration to have stored an item first.
		SetDecoration (decor);
	}
	public void SetChoosed(bool isChoosed){
		button.SetActive (!isChoosed);
	}


}
