/*
 * Loops a hint arrow: it fades in at a start position, slides to the matching finish position,
 * fades out there and moves on to the next pair. Update hides this sprite and shows arrowToDo
 * instead whenever the craft popup reports that crafting is possible.
 */
using UnityEngine;
using System.Collections;

public class CraftArrowAnimation : MonoBehaviour
{
    public float animationSpeed;
    public float colorFadeSpeed;
    public Vector2[] startPositions;
    public Vector2[] finishPositions;
    private tk2dSprite sprite;
    public GameObject arrowToDo;

    /// <summary>
    /// timer1, timer2 and timer3 time the fade-in, slide and fade-out phases in that order; each
    /// phase begins once the one before has passed its duration.
    /// </summary>
    float timer1;
    float timer2;
    float timer3;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<tk2dSprite>();
        StartCoroutine( Animation());
    }

    private IEnumerator Animation()
    {
        int index = 0;
        timer1 = 0;
        timer2 = 0;
        timer3 = 0;
        Color32 transparent = (Color32)Color.white;
        transparent.a = 0;
        while (true)
        {
            // With colorFadeSpeed 0.5 and animationSpeed 1, the arrow spends half a second fading
            // in, one second sliding and half a second fading out, then the timers reset for the
            // next index.
            if (timer3 >= colorFadeSpeed)
            {
                timer1 = 0;
                timer2 = 0;
                timer3 = 0;
                index++;
                // The index wraps by the start array length, so finishPositions must be at least
                // as long.
                if (startPositions.Length == index)
                {
                    index = 0;
                }
            }
            if (timer3 <= colorFadeSpeed && timer2 >= animationSpeed)
            {
                transform.localPosition = finishPositions[index];
                sprite.color = Color32.Lerp((Color32)Color.white, transparent, timer3 / colorFadeSpeed);
                timer3 += Time.deltaTime;
            }
            else if (timer2 <= animationSpeed && timer1 >= colorFadeSpeed)
            {
                transform.localPosition = Vector2.Lerp(startPositions[index], finishPositions[index], timer2 / animationSpeed);
                timer2 += Time.deltaTime;
            }
            else if (timer1 <= colorFadeSpeed)
            {
                transform.localPosition = startPositions[index];
                sprite.color = Color32.Lerp(transparent, (Color32)Color.white, timer1 / colorFadeSpeed);
                timer1 += Time.deltaTime;
            }

            yield return 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalVars.Instance.popUpCraftDecorations.CanCraft())
        {
            sprite.GetComponent<Renderer>().enabled = false;
            arrowToDo.SetActive(true);
        }
        else
        {
            sprite.GetComponent<Renderer>().enabled = true;
            arrowToDo.SetActive(false);
        }
    }

    void OnApplicationQuit()
    {
        this.StopAllCoroutines();
    }
}
