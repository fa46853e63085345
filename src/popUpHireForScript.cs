using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds inspector data only; it has no behaviour.
/// </summary>
public class popUpHireForScript : MonoBehaviour
{
	public tk2dTextMesh time;

	public List<Scripter> availableScripters;
	public List<Scripter> scripters;

	public List<FilmGenres> genres;

	SwipeItems swipe;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
