/*
 * Holds references to a check mark and a two-part timer text display.
 */
using UnityEngine;

public class StageWork : MonoBehaviour 
{
	public GameObject checkMark;
	public GameObject timerParent;
	
	public tk2dTextMesh timerLeft;
	public tk2dTextMesh timerRight;
}
