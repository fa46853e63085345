/*
 * Shows a thought bubble over a character or a lab stage on a repeating cycle. Update adds time
 * only while the owner is working: the lab stage is busy when no person is set, or a scripter is
 * moving inside a building. When animPeriod is reached, Update starts PlayBubble and blocks
 * further starts. The coroutine plays show, two random ideas and hide, waiting out each clip, then
 * clears the flag, either at the end or as soon as the owner stops working.
 */
using System.Collections;
using UnityEngine;

public class CharacterBubble: MonoBehaviour
{
    public float animPeriod;
    public tk2dSpriteAnimator mainBubble;
    public tk2dSpriteAnimator idea;
    public string[] scripterIdeas;
    public PersonController person;
    public ResearchLabStage labStage;

    private float _time;
    private bool _canStartNewAnimation;

    private void Start()
    {
        // A period of zero or less would start a new bubble every frame, so the component removes
        // itself.
        if (animPeriod <= 0)
        {
            Debug.LogErrorFormat("animPeriod <= 0 in {0}, so animations would start infinitely. Delete this instance to prevent it.", GetType());
            Destroy(this);
            return;
        }
        _canStartNewAnimation = true;
    }

    private void Update()
    {
        // While a bubble runs, Update returns here, so _time stays at zero until the coroutine
        // clears the flag.
        if (_canStartNewAnimation == false) return;
        if (_time >= animPeriod)
        {
            StartCoroutine(PlayBubble());
            _time = 0;
            _canStartNewAnimation = false;
        }
        else
        {
            // Between cycles both sprites are kept hidden, which also hides mainBubble after the
            // hide clip.
            mainBubble.gameObject.SetActive(false);
            idea.gameObject.SetActive(false);
        }

        // With no person, labStage decides, so it must then be assigned.
        if (person == null)
        {
            if (labStage.isBusy) _time += Time.deltaTime;
        }
        else if (person.type == CharacterType.scripter && person.state == PersMovingStates.moveInsideBuilding)
            _time += Time.deltaTime;
    }

    private IEnumerator PlayBubble()
    {
        int animationStage = 0;
        var time = 0.0f;
        var t = 0.0f;
        while (true)
        {
            if (person == null)
            {
                if (labStage.isBusy == false)
                {
                    mainBubble.gameObject.SetActive(false);
                    idea.gameObject.SetActive(false);
                    _canStartNewAnimation = true;
                    yield break;
                }
            }
            else if (person.state == PersMovingStates.moveToBuilding || person.state == PersMovingStates.moveOutOfBuilding || person.state == PersMovingStates.none)
            {
                if (person.type == CharacterType.scripter)
                {
                    mainBubble.gameObject.SetActive(false);
                    idea.gameObject.SetActive(false);
                    _canStartNewAnimation = true;
                    yield break;
                }
            }
            // time holds the previous stage's duration; both start at zero, so stage 0 runs on the
            // first frame.
            if (t >= time)
            {
                switch (animationStage)
                {
                    case 0: mainBubble.gameObject.SetActive(true);
                            mainBubble.Play("show");
                            // Duration in seconds is frames divided by fps, e.g. 24 frames at 12
                            // fps waits 2 seconds.
                            time = mainBubble.GetClipByName("show").frames.Length / mainBubble.GetClipByName("show").fps;
                            break;
                    // The duration is read before SwitchIdea changes the clip, so it measures the
                    // previously set clip.
                    case 1: time = idea.CurrentClip.frames.Length / idea.CurrentClip.fps;
                            SwitchIdea();
                            idea.gameObject.SetActive(true);
                            break;
                    case 2: time = idea.CurrentClip.frames.Length / idea.CurrentClip.fps;
                            SwitchIdea();
                            idea.gameObject.SetActive(true);
                            break;
                    case 3: time = mainBubble.GetClipByName("hide").frames.Length / mainBubble.GetClipByName("hide").fps;
                            mainBubble.Play("hide");
                            idea.gameObject.SetActive(false);
                            break;
                    case 4: _canStartNewAnimation = true;
                            yield break;
                }
                animationStage++;
                t = 0.0f;
            }
            t += Time.deltaTime;
            yield return 0;
        }
    }

    private void SwitchIdea()
    {
        idea.StopAndResetFrame();
        // The integer Random.Range excludes its upper bound, so the index stays in range;
        // scripterIdeas needs at least one entry.
        var ideaIndex = Random.Range(0, scripterIdeas.Length);
        idea.Play(scripterIdeas[ideaIndex]);
    }
    
    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
