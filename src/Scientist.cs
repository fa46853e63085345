/*
 * Makes a character wander sideways. Every 8 to 11 seconds it picks a new local x target between
 * -200 and 199 at its current y and z, turns to face it, and walks there with MoveTowards at speed
 * units per second. Within 10 units of the target it plays idle_pad every 3 to 5 seconds and plain
 * idle in between.
 */
using UnityEngine;

public class Scientist : MonoBehaviour 
{
    public Transform targetBuilding;
    public tk2dSpriteAnimator body;
    public tk2dSpriteAnimator head;
    public float speed;
    private float animT1;
    private float changeDir;
    private Vector3 movement;

	void Update()
	{
	   
		if (changeDir < Time.time)
		{
			movement = Vector3.zero;
			movement.y = transform.localPosition.y;
            movement.z = transform.localPosition.z;
			movement.x = Random.Range(-200,200);
            changeDir = Time.time + Random.Range(8, 12);
            CheckDirection(movement, transform.localPosition);
		}

        // The distance test ignores z, so only the x and y gap decides whether the character has
        // arrived.
        if (Vector3.Distance(new Vector3(transform.localPosition.x, transform.localPosition.y, 0), new Vector3(movement.x, movement.y, 0)) <= 10)
        {
            if (animT1 < Time.time)
            {
                body.Play("idle_pad");
                head.Play("pad_idle");
                animT1 = Time.time + Random.Range(3, 6);
            }

            // Plain idle resumes only after the idle_pad clip stops playing.
            if (!body.IsPlaying("idle_pad"))
            {
                body.Play("idle");
                head.Play("idle");
            }
        }
        else
		{
			body.Play("walk");
			head.Play("walk");
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, movement, Time.deltaTime * speed);
		}
	}

    public void CheckDirection(Vector3 v1, Vector3 v2)
    {
        if (v1.x > v2.x)
        {
            // A 180-degree turn about y mirrors both sprites when the target lies at a larger x.
            // An equal x keeps the current facing.
            head.transform.localEulerAngles = new Vector3(0, 180, 0);
            body.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else if (v1.x < v2.x)
        {
            head.transform.localEulerAngles = new Vector3(0, 0, 0);
            body.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
}
