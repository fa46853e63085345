using System.Linq;
using UnityEngine;

/// <summary>
/// A person walking about the studio: a crew member (with its FilmStaff and card) or a builder.
/// It owns the person's looks (head, body and legs, each a tk2d animator), walks to the point or
/// building it is sent to and, while free, strolls around on its own.
/// </summary>
public class PersonController : MonoBehaviour
{
    public CharacterType type;
    public int Id = -1;
    public int Gender;
    public int HeadId;
    public int BodyId;
    public int LegsId;
    public bool isPremium;

    public PersMovingStates state = PersMovingStates.none;
    public bool busy;
    public Transform target;

    public tk2dSpriteAnimator head;
    public tk2dSpriteAnimator body;
    public tk2dSpriteAnimator legs;

    public float speed = 60f;

    private Vector3 _movement;
    private bool _moving;
    private float _nextStrollTime;

    /// <summary>
    /// Sets who the person is and how they look. A negative gender or look index is rolled at
    /// random and an empty name is made up. A premium person's look is its own prefab,
    /// premiumStaffPrefabs[headId - 1].
    /// </summary>
    public void InstantiateUsualPerson(CharacterType personType = CharacterType.actor, int id = -1, int gender = -1, string personName = "",
        int headId = -1, int bodyId = -1, int legsId = -1)
    {
        type = personType;
        Id = id;
        Gender = gender >= 0 ? gender : Random.Range(0, 2);

        if (isPremium)
        {
            GameObject[] prefabs = GlobalVars.Instance.premiumStaffPrefabs;
            if (headId <= 0 && prefabs.Length > 0)
            {
                headId = Random.Range(1, prefabs.Length + 1);
            }
            bodyId = headId;
            legsId = headId;
            if (headId > 0 && headId <= prefabs.Length)
            {
                body = ReplacePart(body, prefabs[headId - 1], 0f);
                head.gameObject.SetActive(false);
                legs.gameObject.SetActive(false);
            }
        }
        else
        {
            CharacterLooks looks = GlobalVars.Instance.characters.LastOrDefault(t => t.personType == type) ??
                                   GlobalVars.Instance.characters.FirstOrDefault();
            if (looks != null && Gender < looks.genders.Length)
            {
                GameObject[] heads = looks.genders[Gender].heads;
                if (headId < 0)
                {
                    headId = Random.Range(0, heads.Length);
                }
                if (headId < heads.Length)
                {
                    head = ReplacePart(head, heads[headId], -0.5f);
                }
            }
        }

        HeadId = headId;
        BodyId = bodyId < 0 ? 0 : bodyId;
        LegsId = legsId < 0 ? 0 : legsId;
        name = string.IsNullOrEmpty(personName) ? MakeUpName() : personName;

        _movement = transform.position;
        PlayAnimation(CharAnimationType.idle);
    }

    private tk2dSpriteAnimator ReplacePart(tk2dSpriteAnimator oldPart, GameObject prefab, float z)
    {
        if (oldPart != null)
        {
            Destroy(oldPart.gameObject);
        }
        GameObject part = Instantiate(prefab);
        part.transform.parent = transform;
        part.transform.localPosition = new Vector3(0, 0, z);
        part.transform.localScale = Vector3.one;
        part.SetActive(true);
        return part.GetComponent<tk2dSpriteAnimator>();
    }

    private string MakeUpName()
    {
        var firstNames = Gender == 0 ? Textes.namesMale : Textes.namesFemale;
        if (firstNames.Count == 0 || Textes.lastNames.Count == 0)
        {
            return type.ToString();
        }
        return firstNames[Random.Range(0, firstNames.Count)] + " " + Textes.lastNames[Random.Range(0, Textes.lastNames.Count)];
    }

    /// <summary>
    /// Walks to a point between the building's two doors, e.g. a scripter going to its office.
    /// </summary>
    public void MoveToBuilding(Transform leftPoint, Transform rightPoint)
    {
        busy = true;
        target = leftPoint.parent;
        state = PersMovingStates.moveToBuilding;
        Vector3 place = new Vector3(Random.Range(leftPoint.position.x, rightPoint.position.x), leftPoint.position.y, transform.position.z);
        SetMovement(place);
    }

    public void SetMovement(Vector3 place)
    {
        _movement = place;
        _moving = true;
        PlayAnimation(CharAnimationType.walk);
    }

    /// <summary>
    /// Stops where the person stands.
    /// </summary>
    public void SetMovementToSelf()
    {
        _movement = transform.position;
        _moving = false;
        PlayAnimation(CharAnimationType.idle);
    }

    void Update()
    {
        if (_moving)
        {
            Vector3 position = transform.position;
            Vector3 goal = new Vector3(_movement.x, _movement.y, position.z);
            Face(goal.x - position.x);
            transform.position = Vector3.MoveTowards(position, goal, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, goal) < 0.01f)
            {
                _moving = false;
                PlayAnimation(CharAnimationType.idle);
                if (state == PersMovingStates.moveToBuilding)
                {
                    state = PersMovingStates.moveInsideBuilding;
                }
                else if (state == PersMovingStates.moveOutOfBuilding)
                {
                    state = PersMovingStates.none;
                }
                _nextStrollTime = Time.time + Random.Range(3f, 8f);
            }
        }
        else if (state == PersMovingStates.none && !busy && Time.time >= _nextStrollTime)
        {
            Stroll();
        }
    }

    /// <summary>
    /// A free person strolls up to 200 units left or right, staying inside the camera frame when
    /// one is set.
    /// </summary>
    private void Stroll()
    {
        BoundingBox frame = GlobalVars.Instance.cameraFrame;
        float x = transform.position.x + Random.Range(-200f, 200f);
        if (frame.xMax > frame.xMin)
        {
            x = Mathf.Clamp(x, frame.xMin, frame.xMax);
        }
        SetMovement(new Vector3(x, transform.position.y, transform.position.z));
    }

    private void Face(float direction)
    {
        if (direction == 0)
        {
            return;
        }
        transform.localEulerAngles = new Vector3(0f, direction > 0 ? 180f : 0f, 0f);
    }

    private void PlayAnimation(CharAnimationType animation)
    {
        string clip = animation.ToString();
        foreach (tk2dSpriteAnimator part in new[] { head, body, legs })
        {
            if (part != null && part.gameObject.activeSelf && part.GetClipByName(clip) != null)
            {
                part.Play(clip);
            }
        }
    }
}
