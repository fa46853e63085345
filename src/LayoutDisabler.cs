/*
 * At Start, keeps this object active only when its layout matches the platform, mobile on mobile
 * and web elsewhere, and deactivates it otherwise.
 */
using UnityEngine;

public class LayoutDisabler : MonoBehaviour
{
    public enum Layouts : int
    {
        web = 0,
        mobile = 1
    }

    public Layouts layout;

    void Start()
    {
        if ((GlobalVars.Instance.isMobilePlatform && layout == Layouts.mobile) || (!GlobalVars.Instance.isMobilePlatform && layout == Layouts.web))
        {
            gameObject.SetActive(true);
        }
        else if ((!GlobalVars.Instance.isMobilePlatform && layout == Layouts.mobile) || (GlobalVars.Instance.isMobilePlatform && layout == Layouts.web))
        {
            gameObject.SetActive(false);
        }
    }


}
