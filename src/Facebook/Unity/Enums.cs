/*
 * Facebook Unity platform, HTTP verb and Open Graph action enums, plus delegates for SDK
 * initialization and for Unity being hidden or shown.
 */
namespace Facebook.Unity{
public enum FacebookUnityPlatform
{
    Unknown,
    Android,
    IOS,
    WebGL,
    WebPlayer,
}

/// <summary>
/// The bool reports whether Unity is being shown (true) or hidden (false).
/// </summary>
public delegate void HideUnityDelegate(bool isUnityShown);

public enum HttpMethod
{
    GET,
    POST,
    DELETE,
}

public delegate void InitDelegate();

public enum OGActionType
{
    SEND,
    ASKFOR,
    TURN,
}
}
