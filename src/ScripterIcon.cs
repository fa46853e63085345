/*
 * Component that holds a Scripter reference through its scripter property.
 */
using UnityEngine;

public class ScripterIcon : MonoBehaviour {
	
	Scripter _scripter;
	
	void Start () {
	}
	
	public Scripter scripter{
		get{return _scripter;}
		set{_scripter = value;}
	}
	
	void Update () {
	}
}
