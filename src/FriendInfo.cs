using System;
using UnityEngine;

/// <summary>A social-network friend as the friends list shows them.</summary>
[Serializable]
public class FriendInfo
{
    /// <summary>The friend's id on the current social network (named after Facebook, used for all).</summary>
    public string FacebookId;
    public string Name;
    public int Level;
    public Texture Avatar;

    /// <summary>The id to visit the friend's studio by: their social-network id.</summary>
    public string SocNetId
    {
        get { return FacebookId; }
    }
}
