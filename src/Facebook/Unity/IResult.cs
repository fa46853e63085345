/*
 * Result contracts for Facebook SDK calls. IResult carries what every call returns: an error
 * string, the raw response and its parsed dictionary, and a cancelled flag. Each derived interface
 * adds the data of one call kind, such as an access token, a post id or request recipients.
 * FacebookDelegate<T> passes one of these typed results to the caller's callback.
 */
namespace Facebook.Unity{
using System.Collections.Generic;
using UnityEngine;

public interface IAccessTokenRefreshResult : IResult
{
    AccessToken AccessToken { get; }
}

public interface IAppLinkResult : IResult
{
    string Url { get; }

    string TargetUrl { get; }

    string Ref { get; }

    IDictionary<string, object> Extras { get; }
}

public interface IAppRequestResult : IResult
{
    string RequestID { get; }

    IEnumerable<string> To { get; }
}

public interface IGraphResult : IResult
{
    IList<object> ResultList { get; }

    Texture2D Texture { get; }
}

public interface IGroupCreateResult : IResult
{
    string GroupId { get; }
}

/// <summary>
/// Internal, so only this assembly sees the CallbackId used to match a result to its pending
/// callback.
/// </summary>
internal interface IInternalResult : IResult
{
    string CallbackId { get; }
}

public interface ILoginResult : IResult
{
    AccessToken AccessToken { get; }
}

public interface IResult
{
    string Error { get; }

    IDictionary<string, object> ResultDictionary { get; }

    string RawResult { get; }

    bool Cancelled { get; }
}

public interface IShareResult : IResult
{
    string PostId { get; }
}

/// <summary>
/// The IResult constraint limits callbacks to result types, so handlers can always read Error and
/// Cancelled.
/// </summary>
public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
