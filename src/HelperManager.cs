/*
 * Plays short UI animations as coroutines: floating experience and resource texts, decoration info
 * popups, and quest pop-ins with their status badges; it also clones a character's head, body and
 * legs. Decoration popups and animated quest pop-ins are serialized. The InOrder entry points
 * start a coroutine directly when no animation of that kind is running, and otherwise push the
 * request onto a static queue. Update takes at most one queued item of each kind per frame, once
 * the running coroutine has cleared its busy flag. Queues and flags are static, so all callers
 * share them and they outlive the instance, but draining needs an active instance's Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class HelperManager : MonoBehaviour
{
    /// <summary>
    /// FIFO of decoration popups waiting behind the running one: Add appends and Update removes
    /// First, so requests play in call order.
    /// </summary>
    private static List<DecorationInfoHelper> _decorationInfosList = new List<DecorationInfoHelper>();
    /// <summary>
    /// Pending animated quest pop-ins, mapping each quest object to its hasNewStatus flag. Because
    /// this is a dictionary, queueing the same object twice before it is shown makes Add throw.
    /// Which entry First() returns follows Dictionary enumeration order, which is not a guaranteed
    /// queue order.
    /// </summary>
    private static Dictionary<GameObject, bool> _questList = new Dictionary<GameObject, bool>();

    /// <summary>
    /// Busy flags: each is set by its running coroutine and cleared when it finishes or bails out;
    /// while a flag is set, the InOrder methods queue instead of starting.
    /// </summary>
    private static bool _decorationInfoInProcess;
    private static bool _questInProcess;

    /// <summary>
    /// Each Awake overwrites this, so it points at the most recently awakened instance.
    /// </summary>
    public static HelperManager Instance { get; private set; }

//-----------------------------------------------
// Monobehaviour Functions
//-----------------------------------------------

    public void Awake()
    {
        Instance = this;
        // A reloaded scene starts with no animation running: one cut short by the reload would
        // otherwise hold the queue for good.
        _questInProcess = false;
        _questList.Clear();
    }

    public void Update()
    {
        // Starts at most one waiting popup per frame; the started coroutine sets the busy flag,
        // which holds back the rest until it ends. The item is removed right after starting, so
        // the next frame does not start it again.
        if (!_decorationInfoInProcess && _decorationInfosList.Count > 0)
        {
            DecorationInfoHelper decorationInfoHelper = _decorationInfosList.First();
            Coroutiner.StartCoroutine(ShowDecorationsInfoAnimation(decorationInfoHelper.DecorationName, decorationInfoHelper.Result, decorationInfoHelper.Parent));
            _decorationInfosList.Remove(decorationInfoHelper);
        }

        // The same one-per-frame drain for quests; quests shown with withAnimation false never
        // reach this queue because they appear at once.
        if (!_questInProcess && _questList.Count > 0)
        {
            KeyValuePair<GameObject, bool> questHelper = _questList.First();
            Coroutiner.StartCoroutine(ShowNewQuestAnimation(questHelper.Key, questHelper.Value));
            _questList.Remove(questHelper.Key);
        }

    }

//-----------------------------------------------
// Functions
//-----------------------------------------------

    public static IEnumerator ShowCharacterAddedExpAnimation(FilmStaff character, int exp) {
		// Floats "+N xp" over a character for 3 seconds, then destroys it; being parented to the
		// character, it follows it. The caller must start the returned enumerator itself.
		GameObject characterExpObject = (GameObject)Instantiate( GlobalVars.Instance.characterExpPrefab );
        
		characterExpObject.gameObject.SetActive(true);
		characterExpObject.transform.parent = character.transform;
		characterExpObject.transform.localPosition = new Vector3(0,80,-1);
		characterExpObject.transform.localScale = new Vector3(1,1,1);
		tk2dTextMesh textMesh = characterExpObject.GetComponent<tk2dTextMesh>();
		textMesh.text = "+" + exp + " xp";
		
		float timeToEnd = 3;
		float maxTimeToEnd = timeToEnd;
		float timeToFullShow = 0.5f;
		
		float rightX = 0;
		float topY = 0;
		float alpha = 0;
		while (true) {
			if ( timeToEnd <= 0 ) {
				Destroy(characterExpObject);
				yield break;            		
			}
			
			timeToEnd -= Time.deltaTime;
		
			// Progress runs from 0 to 1 over the 3 seconds, moving the text from (0,80) to
			// (80,120) in the character's local space; Lerp clamps, so the last frame does not
			// overshoot.
			rightX = Mathf.Lerp(0, 80, (maxTimeToEnd - timeToEnd) / maxTimeToEnd);
			topY = Mathf.Lerp(0, 40, (maxTimeToEnd - timeToEnd) / maxTimeToEnd);
			// Fades in only during the first 0.5 s. The nested expression reduces to elapsed /
			// 0.5, so 0.25 s elapsed gives Lerp(0.01, 1, 0.5) = 0.505. After that, alpha keeps its
			// last value just under 1.
			if ( maxTimeToEnd - timeToEnd <= timeToFullShow ) {
				alpha = Mathf.Lerp(0.01f,1,(timeToFullShow - (timeToFullShow - (maxTimeToEnd - timeToEnd))) / timeToFullShow);
			}
			
			characterExpObject.transform.localPosition = new Vector3( rightX, 80 + topY, -1 );
			textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
			
			// Yielding 0 waits one frame, so the object is destroyed on the frame after the
			// countdown reaches zero.
			yield return 0;
		}
	}
    
    /// <summary>
    /// Entry point for decoration popups: starts one at once if none is showing, otherwise queues
    /// the arguments for Update to replay in order.
    /// </summary>
    public static void ShowDecorationsInfoAnimationInOrder(string decorationName, string result, GameObject parent)
    {
        Debug.Log("SHOW ANIMATION TEXT");
        if (_decorationInfoInProcess)
        {
            _decorationInfosList.Add(new DecorationInfoHelper
                {
                    DecorationName = decorationName,
                    Result = result,
                    Parent = parent
                });
        }
        else
        {
            Coroutiner.StartCoroutine(ShowDecorationsInfoAnimation(decorationName, result, parent));
        }
    }
    
    private static IEnumerator ShowDecorationsInfoAnimation(string decorationName, string result, GameObject parent) {
        // Set before anything else so that calls arriving while this popup runs are queued.
        _decorationInfoInProcess = true;
        float time = 1f;
        GameObject usedDecorationsInfo = (GameObject)Instantiate(GlobalVars.Instance.usedDecorationsInfoPrefab);
            
        usedDecorationsInfo.gameObject.SetActive(true);
        usedDecorationsInfo.transform.parent = parent.transform;
        usedDecorationsInfo.transform.localPosition = new Vector3(30,250,-1);
        usedDecorationsInfo.transform.localScale = new Vector3(1,1,1);
        tk2dTextMesh textMesh = usedDecorationsInfo.GetComponent<tk2dTextMesh>();    
        // The prefab needs a child at index 0 with a tk2dTextMesh, which shows result beneath the
        // decoration name.
        tk2dTextMesh textMeshExtra = usedDecorationsInfo.transform.GetChild(0).GetComponent<tk2dTextMesh>();   
        textMesh.text = decorationName;
        textMeshExtra.text = result;
        
        // The countdown starts at 1.5 while the curves divide by time = 1, so progress (1 -
        // timeToEnd) is negative for the first 0.5 s and Lerp clamps it to 0. The popup therefore
        // sits still at alpha 0.01, then rises 50 units and fades in over 1 s.
        float timeToEnd = time+0.5f;
        float topY = 0;
        float alpha = 0;
        bool waiting = false;
        while (true)
        {
            // Unity's overloaded null check catches a popup destroyed elsewhere, for example
            // together with its parent, and clears the flag so the queue keeps moving.
            if (usedDecorationsInfo == null)
            {
                _decorationInfoInProcess = false;
                yield break;
            }

            // After the rise, the countdown is reused for a 2 s hold with no changes, so a popup
            // lasts about 3.5 s before it is destroyed.
            if (timeToEnd <= 0 && !waiting)
            {
                waiting = true;
                timeToEnd = 2f;
            }

            if ( timeToEnd <= 0 && waiting) {
				Destroy(usedDecorationsInfo);
                _decorationInfoInProcess = false;
				yield break;            		
			}
			
			timeToEnd -= Time.deltaTime;

            if (!waiting)
            {
                topY = Mathf.Lerp(0, 50, (time - timeToEnd) / time);
                alpha = Mathf.Lerp(0.01f, 1, ((time - timeToEnd) / time));
                usedDecorationsInfo.transform.localPosition = new Vector3(30, 250 + topY, -1);
                textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
                textMeshExtra.color = new Color(textMeshExtra.color.r, textMeshExtra.color.g, textMeshExtra.color.b, alpha);
            }

            yield return 0;
		}
	}

    /// <summary>
    /// Shows a quest object. With withAnimation false it appears at once through ShowQuest,
    /// bypassing the queue; otherwise it pops in now or waits behind the running pop-in.
    /// </summary>
    public static void ShowNewQuestAnimationInOrder(int questId, GameObject questObject, bool hasNewStatus, bool withAnimation) {
        if (withAnimation)
        {
            if (_questInProcess) {
                _questList.Add(questObject, hasNewStatus);
            }
            else {
                Coroutiner.StartCoroutine( ShowNewQuestAnimation( questObject, hasNewStatus ));
            }
        }
        else
        {
            ShowQuest(questObject, hasNewStatus);
        }
    }

    /// <summary>
    /// Non-animated path: activation, plus the badge animation for new quests.
    /// </summary>
    private static void ShowQuest(GameObject questObject, bool hasNewStatus)
    {
        questObject.gameObject.SetActive(true);

        if (hasNewStatus) {
            Coroutiner.StartCoroutine(ShowNewQuestSymbolAnimation(questObject));
        }
    }

	/// <summary>
	/// Pops a quest in: for 1 s it grows from scale 0.5 to 1.1 while the background and character
	/// sprites fade in, then for 0.3 s it settles back to 1. The z scale is kept.
	/// </summary>
	private static IEnumerator ShowNewQuestAnimation(GameObject questObject, bool hasNewStatus) {
        _questInProcess = true;
	    float firstStepTime = 1;
	    float secondStepTime = 0.3f;
	    bool firstStep = true;
	    bool secondStep = false;
	    float timeToEnd = firstStepTime;
	    float scale = 0;
	    float alpha = 0;
        // A missing object or QuestMini ends the animation at once but still clears the busy flag,
        // so the queue does not stall.
        if (questObject == null)
        {
            Debug.Log("QDQD");
            _questInProcess = false;
            yield break;
        }
        
        QuestMini questMini = questObject.GetComponent<QuestMini>();
        if ( questMini == null) {
            _questInProcess = false;
			yield break;            		
		}
        tk2dSprite background = questMini.NewQuestOldBackgroundSprite;
        tk2dSprite character = questMini.CharacterSprite;
	    questObject.gameObject.SetActive(true);
		while (true) {
            // Finishing, or the object being destroyed midway, clears the flag and hands new
            // quests over to the badge animation.
            if ((timeToEnd <= 0 && secondStep) || questObject == null)
            {
                if (hasNewStatus) {
                    Coroutiner.StartCoroutine(ShowNewQuestSymbolAnimation(questObject));
                }
                _questInProcess = false;
				yield break;            		
			}

			// The phase switch happens at the top of the loop, on the frame after phase one's
			// countdown reaches zero, and restarts the countdown at 0.3.
			if ( timeToEnd <= 0 && firstStep ) {
				firstStep = false;
				secondStep = true;
				timeToEnd = secondStepTime;
			}

            if (firstStep)
            {
			    timeToEnd -= Time.deltaTime;

                // At 0.5 s elapsed, progress 0.5 gives scale 0.8 and alpha 0.505.
                scale = Mathf.Lerp(0.5f, 1.1f, (firstStepTime - timeToEnd) / firstStepTime);
                alpha = Mathf.Lerp(0.01f, 1,((firstStepTime - timeToEnd) / firstStepTime));
                questObject.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);
                background.color = new Color(background.color.r, background.color.g, background.color.b, alpha);
                character.color = new Color(character.color.r, character.color.g, character.color.b, alpha);
             
                yield return 0;
            }

            if (secondStep)
            {
			    timeToEnd -= Time.deltaTime;
			    
			    scale = Mathf.Lerp(1.1f, 1, ((secondStepTime - timeToEnd) / secondStepTime));
                questObject.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);
                
                yield return 0;
            }
		}
	}

    /// <summary>
    /// Shows the "3. New Quest" badge with the same two-phase pop. It checks Reviewed every frame
    /// and, once it is set, hides the badge and stops; an unreviewed badge stays visible after the
    /// pop ends.
    /// </summary>
    private static IEnumerator ShowNewQuestSymbolAnimation(GameObject questObject) {
        float firstStepTime = 1;
        float secondStepTime = 0.3f;
        bool firstStep = true;
        bool secondStep = false;
        float timeToEnd = firstStepTime;
        float scale = 0;
        float alpha = 0;

        // Needs a child with exactly this name; the badge's z scale is taken from the quest
        // object.
        tk2dSprite newQuestInfo = questObject.transform.FindChild("3. New Quest").GetComponent<tk2dSprite>();
        newQuestInfo.gameObject.SetActive(true);

        QuestMini questMiniComponent = questObject.GetComponent<QuestMini>();

        while (true) {
            if (questMiniComponent.Reviewed) {
                newQuestInfo.gameObject.SetActive(false);
                yield break;
            }

            if (timeToEnd <= 0 && secondStep)
            {
                yield break;
            }

            if (timeToEnd <= 0 && firstStep) {
                firstStep = false;
                secondStep = true;
                timeToEnd = secondStepTime;
            }

            if (firstStep) {
                timeToEnd -= Time.deltaTime;

                scale = Mathf.Lerp(0.5f, 1.1f, (firstStepTime - timeToEnd) / firstStepTime);
                alpha = Mathf.Lerp(0.01f, 1, ((firstStepTime - timeToEnd) / firstStepTime));
                newQuestInfo.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);
                newQuestInfo.color = new Color(newQuestInfo.color.r, newQuestInfo.color.g, newQuestInfo.color.b, alpha);

                yield return 0;
            }

            if (secondStep) {
                timeToEnd -= Time.deltaTime;

                scale = Mathf.Lerp(1.1f, 1, ((secondStepTime - timeToEnd) / secondStepTime));
                newQuestInfo.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);

                yield return 0;
            }
        }
    }

    /// <summary>
    /// The caller must start this enumerator. It swaps the new badge for "5. Completed Quest" and
    /// pops it in the same way. A null object only logs, and an object destroyed during either
    /// phase stops the animation quietly.
    /// </summary>
    public static IEnumerator ShowDoneQuestSymbolAnimation(GameObject questObject) {
        float firstStepTime = 1;
        float secondStepTime = 0.3f;
        bool firstStep = true;
        bool secondStep = false;
        float timeToEnd = firstStepTime;
        float scale = 0;
        float alpha = 0;

        if (questObject != null) {
            tk2dSprite newQuestInfo = questObject.transform.FindChild("3. New Quest").GetComponent<tk2dSprite>();
            newQuestInfo.gameObject.SetActive(false);

            tk2dSprite doneQuestInfo = questObject.transform.FindChild("5. Completed Quest").GetComponent<tk2dSprite>();
            doneQuestInfo.gameObject.SetActive(true);

            while (true) {
                if (timeToEnd <= 0 && secondStep) {
                    yield break;
                }

                if (timeToEnd <= 0 && firstStep) {
                    firstStep = false;
                    secondStep = true;
                    timeToEnd = secondStepTime;
                }

                if (firstStep) {
                    if (questObject == null) {
                        yield break;
                    }
                    timeToEnd -= Time.deltaTime;

                    scale = Mathf.Lerp(0.5f, 1.1f, (firstStepTime - timeToEnd) / firstStepTime);
                    alpha = Mathf.Lerp(0.01f, 1, ((firstStepTime - timeToEnd) / firstStepTime));
                    doneQuestInfo.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);
                    doneQuestInfo.color = new Color(doneQuestInfo.color.r, doneQuestInfo.color.g, doneQuestInfo.color.b, alpha);

                    yield return 0;
                }

                if (secondStep) {
                    if (questObject == null) {
                        yield break;
                    }
                    timeToEnd -= Time.deltaTime;

                    scale = Mathf.Lerp(1.1f, 1, ((secondStepTime - timeToEnd) / secondStepTime));
                    doneQuestInfo.transform.localScale = new Vector3(scale, scale, questObject.transform.localScale.z);

                    yield return 0;
                }
            }
        } else {
            Debug.Log("QuestDoneAnimation has no object");
        }
	}

    /// <summary>
    /// These wrappers only format the floating text. Passing Color.clear keeps the prefab's text
    /// colour; any other colour replaces its RGB.
    /// </summary>
    public static void ShowMoneyResourcesAnimation(int addedValue, Vector3 startPosition) {
        Coroutiner.StartCoroutine(ShowResourcesAnimation("+" + addedValue, startPosition, Color.clear));
    }

    public static void ShowStudioExpResourcesAnimation(int addedValue, Vector3 startPosition) {
        Coroutiner.StartCoroutine(ShowResourcesAnimation("+" + addedValue + "xp", startPosition, Color.clear));
    }

    public static void ShowMovieMagicResourcesAnimation(int addedValue, Vector3 startPosition) {
        Coroutiner.StartCoroutine(ShowResourcesAnimation("+" + addedValue, startPosition, Constants.ColorConstants.MapMovieMagicColor));
    }

    public static void ShowItemResourcesAnimation(string itemName, Vector3 startPosition) {
        Coroutiner.StartCoroutine(ShowResourcesAnimation(itemName, startPosition, Color.clear));
    }

    /// <summary>
    /// Floats text up 40 units from startPosition over 3 s with the same 0.5 s fade-in, then
    /// destroys it.
    /// </summary>
    private static IEnumerator ShowResourcesAnimation(string text, Vector3 startPosition, Color color) {
        GameObject characterExpObject = (GameObject)Instantiate(GlobalVars.Instance.characterExpPrefab);

        characterExpObject.gameObject.SetActive(true);
        characterExpObject.transform.localScale = new Vector3(1, 1, 1);
        characterExpObject.transform.position = startPosition;
        tk2dTextMesh textMesh = characterExpObject.GetComponent<tk2dTextMesh>();
        textMesh.text = text;

        // Instantiate without a parent makes a root object, so the localPosition set each frame is
        // in world space. Starting from these coordinates keeps the text at startPosition, except
        // that z is forced to -1.
        float startY = characterExpObject.transform.position.y;
        float startX = characterExpObject.transform.position.x;

        float timeToEnd = 3;
        float maxTimeToEnd = timeToEnd;
        float timeToFullShow = 0.5f;

        float rightX = 0;
        float topY = 0;
        float alpha = 0;
        while (true) {
            if (timeToEnd <= 0) {
                Destroy(characterExpObject);
                yield break;
            }

            timeToEnd -= Time.deltaTime;

            topY = Mathf.Lerp(0, 40, (maxTimeToEnd - timeToEnd) / maxTimeToEnd);
            if (maxTimeToEnd - timeToEnd <= timeToFullShow) {
                alpha = Mathf.Lerp(0.01f, 1, (timeToFullShow - (timeToFullShow - (maxTimeToEnd - timeToEnd))) / timeToFullShow);
            }

            characterExpObject.transform.localPosition = new Vector3(startX + rightX, startY + topY, -1);
            // Color.clear acts as a marker here. The movie-magic colour keeps its own RGB under
            // the current alpha, while Color.clear keeps the prefab's RGB.
            textMesh.color = color == Color.clear ? new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha) : new Color(color.r, color.g, color.b, alpha);

            yield return 0;
        }
    }
    
    /// <summary>
    /// Clones the person's head, body and legs under parent, each at zero local offset, unit scale,
    /// active, and set to the parent's layer through Utils.SetLayer. The clones are separate
    /// copies, so later changes to the person do not reach them.
    /// </summary>
    public static void CreateCharacter(PersonController person, Transform parent)
    {
        Transform head = person.head.transform;
        Transform body = person.body.transform;
        Transform legs = person.legs.transform;

        GameObject newObject = (GameObject) Instantiate(head.gameObject);
        newObject.transform.parent = parent;
        newObject.transform.localPosition = Vector3.zero;
        newObject.transform.localScale = Vector3.one;
        newObject.SetActive(true);
        Utils.SetLayer(newObject, parent.gameObject.layer);

        newObject = (GameObject)Instantiate(body.gameObject);
        newObject.transform.parent = parent;
        newObject.transform.localPosition = Vector3.zero;
        newObject.transform.localScale = Vector3.one;
        newObject.SetActive(true);
        Utils.SetLayer(newObject, parent.gameObject.layer);

        newObject = (GameObject)Instantiate(legs.gameObject);
        newObject.transform.parent = parent;
        newObject.transform.localPosition = Vector3.zero;
        newObject.transform.localScale = Vector3.one;
        newObject.SetActive(true);
        Utils.SetLayer(newObject, parent.gameObject.layer);
    }
    
    /// <summary>
    /// Holds the arguments of one queued ShowDecorationsInfoAnimationInOrder call until Update
    /// replays them.
    /// </summary>
    private class DecorationInfoHelper
    {
        public string DecorationName;
        public string Result;
        public GameObject Parent;
    }
    
}
