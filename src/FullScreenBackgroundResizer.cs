/*
 * Fits a sliced sprite to the screen: Start caches the sprite and sizes it, and Update resizes it
 * whenever the screen size differs from the last size it recorded.
 */
using UnityEngine;

public class FullScreenBackgroundResizer : MonoBehaviour 
{
	tk2dSlicedSprite sprite;
	public bool isDoubdleSized=true;

	void Start () 
	{
		sprite = GetComponent<tk2dSlicedSprite>();
	
		Resize();
	}

	/// <summary>
	/// Starts at zero, so the first Update always resizes once more.
	/// </summary>
	Vector2 currScreen=new Vector2();
	// Update is called once per frame
	void Update () 
	{
		if(currScreen.y!=Screen.height || currScreen.x!=Screen.width)
		{
			currScreen=new Vector2(Screen.width,Screen.height);
			
			Resize();
		}
	}

	void Resize()
	{
		Vector2 v=new Vector2(Screen.width,Screen.height);
		if (isDoubdleSized)
		{
			sprite.dimensions=v*2f/GlobalVars.Instance.offsetFactors.y;
		}
		else
		{
			sprite.dimensions=v/GlobalVars.Instance.offsetFactors.y;
		}
	}
}
