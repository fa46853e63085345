/*
 * Empty MonoBehaviour; its Start and Update callbacks do nothing.
 */
using UnityEngine;

public class MusicListeners : MonoBehaviour
{
	void Start() 
    {
    }

	void Update() 
    {
    }
}
