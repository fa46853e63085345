/*
 * Captures the screen area covered by the film-results background sprite after the camera renders,
 * then uploads it as a base64 PNG. TakeScreenshotOfFilmResults only stores the two callbacks and
 * arms a flag. The next OnPostRender does the capture and clears the flag. The upload coroutine
 * passes the returned file URL to the first callback, then calls the second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class ScreenshotTaker : MonoBehaviour
{
    public static ScreenshotTaker Instance { get; private set; }

    private bool _takeScreenShotOfFilmResults;
    public tk2dSlicedSprite FinishFilmBackgroundSprite;
    private Action<string> _filmResultsScreenshotCallback;
    private Action _onScreenShotTaken;

    /// <summary>
    /// Keeps the newest instance; Destroy on Instance removes only the older component, not its
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogWarning("There are two instances of " + GetType() + ". Should not happen. Kill previous one.");
            Destroy(Instance);
            Instance = this;
        }
    }

    public void TakeScreenshotOfFilmResults(Action<string> filmResultsScreenshotCallback, Action onScreenShotTaken)
    {
        _filmResultsScreenshotCallback = filmResultsScreenshotCallback;
        _onScreenShotTaken = onScreenShotTaken;
        _takeScreenShotOfFilmResults = true;
    }

    /// <summary>
    /// Unity calls this only for components on a camera, after that camera renders, so ReadPixels
    /// gets what it has just drawn.
    /// </summary>
    void OnPostRender()
    {
        if (_takeScreenShotOfFilmResults)
        {
            var meshRenderer = FinishFilmBackgroundSprite.gameObject.GetComponent<MeshRenderer>();
            var bounds = meshRenderer.bounds;
            var cameraToCapture = GetComponent<Camera>();
            // The sprite's world bounds are projected to screen. height holds the horizontal
            // extent and width the vertical one, used in that order, so bounds projecting to (100,
            // 50) and (500, 350) give a 400 by 300 texture read from (100, 50).
            var p1 = cameraToCapture.WorldToScreenPoint(bounds.min);
            var p2 = cameraToCapture.WorldToScreenPoint(bounds.max);
            var height = p2.x - p1.x;
            var width = p2.y - p1.y;

            var tex = new Texture2D((int) height, (int) width, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(p1.x, p1.y, height, width), 0, 0);
            tex.Apply();
            byte[] bytes = tex.EncodeToPNG();

            // Cleared right after one capture, so each request produces a single screenshot.
            _takeScreenShotOfFilmResults = false;

            Coroutiner.StartCoroutine(SendScreenshotToServer(bytes));
        }
    }

    private IEnumerator SendScreenshotToServer(byte[] screenshot)
    {
        var paramsDictionary = new Dictionary<string, string>
        {
            {"data", Convert.ToBase64String(screenshot)}
        };

        string result = string.Empty;

        yield return Coroutiner.StartCoroutine(
            Utils.SendPostRequest(Constants.RequestsParts.SaveScreenshotRequest, true,
                answer =>
                {
                    result = answer;
                }, paramsDictionary));

        var node = SimpleJSON.JSON.Parse(result);

        // A null parse result gives an empty URL, which is still passed to the callback.
        var screenShotUrl = node != null ? node["result"]["fileUrl"].Value : string.Empty;

        Debug.Log("SendScreenshotToServer screenShotUrl: " + screenShotUrl);

        // Each callback runs at most once and is then cleared; a new request before the upload
        // ends replaces both.
        if (_filmResultsScreenshotCallback != null)
        {
            _filmResultsScreenshotCallback(screenShotUrl);
            _filmResultsScreenshotCallback = null;
        }
        else
        {
            Debug.LogError("_filmResultsScreenshotCallback == null in SendScreenshotToServer");
        }

        if (_onScreenShotTaken != null)
        {
            _onScreenShotTaken();
            _onScreenShotTaken = null;
        }
    }
}
