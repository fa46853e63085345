using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds inspector data; its one call comes when an office's script is finished.
/// </summary>
public class popUpHireForScript : MonoBehaviour
{
	public tk2dTextMesh time;

	public List<Scripter> availableScripters;
	public List<Scripter> scripters;

	public List<FilmGenres> genres;

	SwipeItems swipe;

	/// <summary>
	/// The office's script is done, so there is no writer left to hire for it and no time to show.
	/// </summary>
	public void SetParamsForFinish(ScriptersOfficeStage office)
	{
		availableScripters.Clear();
		time.text = string.Empty;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
