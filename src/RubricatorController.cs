/*
 * Switches between filter panels, one per decoration setting, and broadcasts the chosen Setting on
 * the "Set new setting" channel. On enable it hides all panels and picks a start setting from the
 * inventory, checking "all" first, then shows the panel at that index. Taps on the next and
 * previous buttons then step the index with wrap-around. SetFirstAvailableSetting maps settings by
 * position in elements, while ChangeSetting maps by panel name, so the panel order and the names
 * must agree.
 */
using System.Linq;
using UnityEngine;

public class RubricatorController : MonoBehaviour
{
    private int _currentIndex;
    public GameObject prevSett, nextSett;
    public GameObject[] elements;
    private GameObject leftObj;
    private GameObject rightObj;
    private GameObject currItem;
    private Vector3 tapDown;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // SetFirstAvailableSetting broadcasts a setting every time the object is enabled, so
        // listeners always get a current value after the panel opens.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<Setting>.AddListener("Set new setting", OnNewSettingSet);
        SetFirstAvailableSetting();
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<Setting>.RemoveListener("Set new setting", OnNewSettingSet);
    }

    private void OnNewSettingSet(Setting s)
    {
        
    }

    private void CheckTap(GameObject g)
    {
        if (g == nextSett)
        {
            SwitchSetting(1);
        } else if (g == prevSett)
        {
            SwitchSetting(-1);
        }
    }

    private void SetFirstAvailableSetting()
    {
        // All panels are hidden first, so only the chosen one stays visible.
        foreach (var gameObject in elements)
        {
            gameObject.SetActive(false);
        }

        if (CheckSetting(Setting.none))
        {
            _currentIndex = 0;
            Messenger<Setting>.Broadcast("Set new setting", Setting.none);
        }
        else if (CheckSetting(Setting.Adventure))
        {
            _currentIndex = 1;
            Messenger<Setting>.Broadcast("Set new setting", Setting.Adventure);
        }
        else if (CheckSetting(Setting.War))
        {
            _currentIndex = 2;
            Messenger<Setting>.Broadcast("Set new setting", Setting.War);
        }
        else if (CheckSetting(Setting.Space))
        {
            _currentIndex = 3;
            Messenger<Setting>.Broadcast("Set new setting", Setting.Space);
        }
        else if (CheckSetting(Setting.Historical))
        {
            _currentIndex = 4;
            Messenger<Setting>.Broadcast("Set new setting", Setting.Historical);
        }
        else if (CheckSetting(Setting.Fantasy))
        {
            _currentIndex = 5;
            Messenger<Setting>.Broadcast("Set new setting", Setting.Fantasy);
        }
        else if (CheckSetting(Setting.Modern))
        {
            _currentIndex = 6;
            Messenger<Setting>.Broadcast("Set new setting", Setting.Modern);
        }
        else
        {
            _currentIndex = 0;
            Messenger<Setting>.Broadcast("Set new setting", Setting.none);
        }

        // elements needs at least seven entries, because indices up to 6 can be chosen above.
        currItem = elements[_currentIndex];
        currItem.SetActive(true);
    }

    /// <summary>
    /// For Setting.none the test ignores the item's setting and matches any decoration whose
    /// maintenance, cast to int, is positive. Other settings must also match the item's setting. An
    /// empty inventory returns false.
    /// </summary>
    private bool CheckSetting(Setting inSetting)
    {
        return inSetting == Setting.none
            ? GlobalVars.Instance.inventory.GetDecorationItems().Any(t => (int) t.maintenance > 0)
            : GlobalVars.Instance.inventory.GetDecorationItems().Any(t => t.setting == inSetting && (int) t.maintenance > 0);
    }

    private void Update()
    {
    }

    public void SwitchSetting(int increment)
    {
        foreach (var gameObject in elements)
        {
            gameObject.SetActive(false);
        }

        // The index wraps at both ends. With seven elements, 6 + 1 becomes 0 and 0 - 1 becomes 6.
        _currentIndex += increment;
        if (_currentIndex >= elements.Length)
        {
            _currentIndex = 0;
        }
        if (_currentIndex < 0)
        {
            _currentIndex = elements.Length - 1;
        }

        currItem = elements[_currentIndex];
        currItem.SetActive(true);

        ChangeSetting();
    }

    private void ChangeSetting()
    {
        Setting setting = Setting.none;

        // A panel name not listed here leaves the setting as none, so the "all" filter is
        // broadcast.
        switch (currItem.name)
        {
            case "0. All":
                setting = Setting.none;
                break;
            case "1. Adventure":
                setting = Setting.Adventure;
                break;
            case "2. War":
                setting = Setting.War;
                break;
            case "3. Space":
                setting = Setting.Space;
                break;
            case "4. Historical":
                setting = Setting.Historical;
                break;
            case "5. Fantasy":
                setting = Setting.Fantasy;
                break;
            case "6. Modern":
                setting = Setting.Modern;
                break;
        }

        Messenger<Setting>.Broadcast("Set new setting", setting);
    }
}
