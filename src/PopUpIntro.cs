/*
 * Plays a one-time intro slideshow. On Start, unless the "introFinished" PlayerPrefs key exists,
 * it sets the camera to the menu state, shows Menu and the first image. Each tap on this object
 * advances to the next image; after the last one it deactivates itself and restores the normal
 * camera state. Every frame it scales all images to fit a 2300x1294 design area by the limiting
 * screen side.
 */
using System.Collections.Generic;
using UnityEngine;

class PopUpIntro : MonoBehaviour 
{
    private int _currentIndex;

    private float _width = 2300f;
    private float _height = 1294f;

    public GameObject Menu;
    public List<GameObject> IntroList;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        if (go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DoNextStep();
        }
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("introFinished"))
        {
            Menu.SetActive(false);
            return;
        }
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        Menu.SetActive(true);
        DoNextStep();
    }
    
    private void DoNextStep()
    {
        // _currentIndex counts shown images: with 3 images, calls show indexes 0, 1 and 2, and the
        // fourth call, at index 3, closes the intro.
        if (IntroList.Count > _currentIndex)
        {
            foreach (GameObject go in IntroList)
            {
                go.SetActive(IntroList.IndexOf(go) == _currentIndex);
            }
            _currentIndex++;
        }
        else
        {
            gameObject.SetActive(false);
            GlobalVars.Instance.cameraStates = CameraStates.normal;
        }
    }

    void Update()
    {
        float ratio = _width / _height;
        float deviceRatio = (float)Screen.width / Screen.height;
        if (deviceRatio <= ratio)
        {
            float currentRatio = Screen.width / _width;
            foreach (GameObject go in IntroList)
            {
                tk2dSprite sprite = go.GetComponent<tk2dSprite>();
                // Z is taken from the sprite's own scale so only X and Y follow the screen.
                go.transform.localScale = new Vector3(currentRatio, currentRatio, sprite.scale.z);
            }
        }
        else
        {
            float currentRatio = Screen.height / _height;
            foreach (GameObject go in IntroList)
            {
                tk2dSprite sprite = go.GetComponent<tk2dSprite>();
                go.transform.localScale = new Vector3(currentRatio, currentRatio, sprite.scale.z);
            }
        }
    }
}
