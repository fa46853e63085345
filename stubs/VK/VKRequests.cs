// Stand-in for the VK SDK's request component (VKRequests): keeps the launch parameters that API calls
// would be signed with, and receives the page's answers to VK.api calls (VK.VKApi) on the communicator's
// object. There is no network, so it sends nothing and raises no error.
using System;
using UnityEngine;

public class VKRequests : MonoBehaviour
{
    public event Action<string> OnError;

    public string Viewer_id { get; set; }

    private string _apiUrl;
    private string _apiId;
    private string _secret;
    private string _sid;

    public void Init(string apiUrl, string apiId, string viewerId, RequestFormat format, string secret, string accessToken, string sid)
    {
        _apiUrl = apiUrl;
        _apiId = apiId;
        Viewer_id = viewerId;
        _secret = secret;
        _sid = sid;
    }

    private void OnApiAnswer(string response)
    {
        VK.VKApi.VKCall.Receive(response);
    }
}
