/*
 * Gives a craftable decoration part its data, icon, footprint, hit box, tooltip and check marker.
 * SetupCraftPart does the setup: it copies setting and rarity from the first matching fit entry,
 * then ActivateSprite picks the sprite and sets gridObj.Size. After that the BoxCollider is sized
 * from that footprint and RefreshName rebuilds the tooltip. The marker methods read the same
 * gridObj.Size, so they need a prior setup call to place the check sprite correctly.
 */
using UnityEngine;

public class CraftDecorationPart : MonoBehaviour {

	public int id;
	public Setting setting;
	public RarityLevel rarity;
	public PartType typePart;
	public bool addToInventoryFromStart = true;
	public int decor_id;
	public GridObject gridObj;

	public int page_index;
	
	public tk2dSprite icon;

	public GameObject[] parts1;
	public GameObject[] parts2;
	public GameObject[] parts3;
	public GameObject[] generalParts;
	public tk2dSprite rarityBg;

	public Tooltip tooltip;

	public tk2dSprite checkSprite;

	void Start () {
		gridObj = GetComponent<GridObject> ();
	}

	void Awake(){
		// Registered in Awake and removed in OnDestroy, so the tooltip text is rebuilt on this
		// message even while the object is inactive.
		Messenger.AddListener ("Refresh get text from file", RefreshName);
	}

	void OnDestroy(){
		Messenger.RemoveListener ("Refresh get text from file", RefreshName);
	}

	/// <summary>
	/// Assigns the looked-up title to the GameObject's name and passes a tooltip text to
	/// tooltip.Setup. Non-general parts use the key "d{decor_id}_{typePart+1}", so decor_id 7 with
	/// typePart 0 gives "d7_1". General parts use "gp{rarity+1}". Non-general parts also get a
	/// blank line and the "gacha_tooltip" text, with the %setting and %contractBuidling
	/// placeholders replaced by texts looked up from setting.
	/// </summary>
	void RefreshName(){
		string result = string.Empty;
		if (typePart != PartType.general) {
			name = Utils.FindTextInDecorationsLocKit ("d" + decor_id + "_" + ((int)typePart + 1));
		} else {
				name = Utils.FindTextInDecorationsLocKit ("gp" + ((int)rarity + 1));
		}
		result += name;
		if (typePart != PartType.general) {
						string settingTxt = Utils.FindTextInLocKit ("gacha_tooltip");
						settingTxt = settingTxt.Replace ("%setting", Utils.FindTextInLocKit (Utils.GetLockitSettingTextCode (setting)));
						settingTxt = settingTxt.Replace ("%contractBuidling", Utils.FindTextInLocKit (Utils.GetLockitBuildingTextCodeForSetting (setting)));
						result += "\n\n" + settingTxt;
				}
		tooltip.Setup (result);
	}
	
	public void AddToInventory(){
		// The Contains check keeps the same part from being added to the inventory twice.
		if (!GlobalVars.Instance.inventory.Contains(this))
			GlobalVars.Instance.inventory.AddItem (this);
	}
	
	public void InstantSelf(){
		SetupCraftPart (decor_id, 1, typePart);
	}

	public void SetupCraftPart(int decorationId, int inId, PartType type, bool fullCollider =false){
		// GridObject is fetched here as well, because this can run before Start has assigned
		// gridObj.
		if (gridObj == null) {
			gridObj = GetComponent<GridObject>();
		}
		
		MainFit magicNumber = new MainFit ();
		typePart = type;
		// Stops at the first fit whose decorId matches. If none matches, setting, rarity and
		// decor_id keep their previous values.
		for(int i =0; i < GlobalVars.Instance.fits.Length; i++)
		{
			magicNumber = GlobalVars.Instance.fits[i];
			if (magicNumber.decorId == decorationId) {
				if (type != PartType.general){
					setting = GlobalVars.Instance.fits [i].setting;
					rarity = magicNumber.rarity;
					decor_id = decorationId;

				}
				else 
				{
					setting = GlobalVars.Instance.fits [i].setting;
					rarity = magicNumber.rarity;
					decor_id = decorationId;
				}
				break;
			}
		}



		id = inId;
		// Must run before the collider code, since ActivateSprite sets the gridObj.Size read
		// below.
		ActivateSprite ();
		if (fullCollider) {
			// Each grid cell is 50 units. The center is shifted by half the extra cells so the box
			// grows right and down from the first cell: 2x2 gives size (100,100,1) and center
			// (25,-25,0).
			int sizeX = 2;
			int sizeY = 2;
			GetComponent<BoxCollider> ().size = new Vector3 (sizeX*50f, sizeY*50f, 1f);
			GetComponent<BoxCollider> ().center = new Vector3 ((sizeX-1) * 25f, (sizeY-1) * -25f, 0f);

		} else {
		
			GetComponent<BoxCollider> ().size = new Vector3 (gridObj.Size.x * 50f, gridObj.Size.y * 50f, 1f);
			GetComponent<BoxCollider> ().center = new Vector3 ((gridObj.Size.x - 1) * 25f, (gridObj.Size.y-1) * -25f, 0f);
		}
		RefreshName ();
		DeactivateMarkers ();
	}
	

	/// <summary>
	/// Probes the sprite names "{decor_id}_{typePart+1}_{i}" for i = 0, 1, 2 and takes the first
	/// that exists. Index 0 means a 2x2 footprint, 1 means 2x1, and 2 (also used when none exists)
	/// means 1x2.
	/// </summary>
	void ActivateSprite(){
		int index = 2;
		for (int i = 0; i < 3; i++) {
			string name = decor_id + "_" + ((int)typePart + 1) + "_" + i;
			if (icon.GetSpriteIdByName(name) !=-1){
				index = i;
				break;
				
			} 
		}
		if (index == 0){
			gridObj.Size = new Vector2 (2, 2);
		}
		else if (index == 1){
			gridObj.Size = new Vector2 (2, 1);
		}
		else{
			gridObj.Size = new Vector2 (1, 2);
		}
		
		if (typePart != PartType.general)
			icon.SetSprite (decor_id + "_" + ((int)typePart + 1) + "_" + index);
		else
			icon.SetSprite(((int)rarity).ToString ());
		rarityBg.SetSprite (Utils.GetBackgroundSpriteNameForDecorPart(this, rarityBg));
		
		// The background and icon are centered on the footprint the same way as the collider. The
		// icon gets z -1 while the background stays at 0.
		rarityBg.transform.localPosition = new Vector3 ((gridObj.Size.x - 1)*25f, (gridObj.Size.y - 1)*-25f, 0f);
		rarityBg.scale = Vector3.one * 0.54f;

		icon.transform.localPosition =new Vector3 ((gridObj.Size.x - 1)*25f, (gridObj.Size.y - 1)*-25f, -1f);
	}

	public void ShowSetPart(){
		if (checkSprite != null) {
			checkSprite.gameObject.SetActive (true);
			checkSprite.SetSprite ("checkedCraft_MORE");
			// Puts the marker at the footprint's lower-right corner: a 2x2 part gives (63,-63,-1).
			// ShowChecked uses the same position.
			checkSprite.transform.localPosition = new Vector3 ((gridObj.Size.x - 1) * 50 +13f, (gridObj.Size.y - 1) * -50 -13f, -1f);
		}
	}

	public void ShowChecked(){
		if (checkSprite != null) {
			checkSprite.gameObject.SetActive (true);
			checkSprite.SetSprite ("checkedCraft_ON");
			checkSprite.transform.localPosition = new Vector3 ((gridObj.Size.x - 1) * 50 +13f, (gridObj.Size.y - 1) * -50 -13f, -1f);
		}
	}

	public void DeactivateMarkers(){
		if (checkSprite != null) {
			checkSprite.gameObject.SetActive(false);
		}
	}

	void Update () {
	
	}
}
