/*
 * Restarts every child dust animation from frame zero on enable, then disables the object once the
 * first animator's clip length, frames divided by fps, has elapsed.
 */
using UnityEngine;

public class Animatedusts : MonoBehaviour {

	public tk2dSpriteAnimator[] dusts;

	private float finishTime;

	void Awake()
	{
		dusts = transform.GetComponentsInChildren<tk2dSpriteAnimator>();
	}

	void OnEnable ()
	{
		for(int i=0; i < dusts.Length; i++)
		{
			dusts[i].Stop();
			dusts[i].SetFrame(0);
			dusts[i].Play();
		}

		finishTime = Time.time + dusts[0].CurrentClip.frames.Length / dusts[0].CurrentClip.fps;
	}

	void Update()
	{
		if(Time.time >= finishTime)gameObject.SetActive(false);
	}
}
