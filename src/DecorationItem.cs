/*
 * Holds one owned decoration's id, setting, rarity and maintenance. The maintenance points are
 * changed in fixed steps for casting and contracts.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DecorationItem : MonoBehaviour {

	public ObscuredInt maintenance;
	public RarityLevel rarity;
	public Setting setting;
	public ObscuredInt decor_id;
	private int id;

	public void SetParams(int inId, int part_id, int hp){
		for(int i = 0; i < GlobalVars.Instance.fits.Length; i++)
		{

			// There is no break, so the last matching fit wins. If none matches, all fields,
			// including id, keep their previous values.
			if (GlobalVars.Instance.fits[i].decorId == part_id) {
								setting = GlobalVars.Instance.fits [i].setting;
								rarity = GlobalVars.Instance.fits [i].rarity;
				maintenance = hp;
				decor_id =GlobalVars.Instance.fits [i].decorId;
				id = inId;
						}
		}
		foreach (var props in GlobalVars.Instance.decorParams) {
			if(props.decorId == part_id){
				name = Utils.FindTextInDecorationsLocKit("d" + part_id);
			}
				
		}
	}

	

	public void DecreaseHpForCasting(){
		// Casting moves maintenance by 20 and contracts by 5. Nothing here clamps the result.
		maintenance -= 20;
	}
	public void IncreaseHpForCasting(){
		maintenance += 20;
	}
	public void DecreaseHpForContract(){
		maintenance -= 5;
	}
	public void IncreaseHpForContract(){
		maintenance += 5;
	}

	public int Id{
		get{return id;}
		set{ id = value;}
	}


	void Update () {
	
	}
}
