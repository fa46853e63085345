using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The mobile build's social network component: the Facebook login on the device, which the settings,
/// login and free-popcorn screens start, and the friends list state they read.
/// </summary>
public class AndroidCommunicatorManager : MonoBehaviour
{
    public static AndroidCommunicatorManager Instance { get; private set; }

    public event Action OnFbLoggedIn;

    public bool GetFullFriendsInfoFromServerDone { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void FbLogIn()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            if (FB.IsLoggedIn && OnFbLoggedIn != null)
            {
                OnFbLoggedIn();
            }
        });
    }

    public bool FbIsLoggedIn()
    {
        return FB.IsLoggedIn;
    }
}
