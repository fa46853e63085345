/*
 * Shows queued text notifications, at most two at a time, on two text meshes. AddNotification
 * receives the "Send notification" message, appends the text to the list and starts
 * NotificationsRoutine when the list grows from empty to one entry. The routine shows the oldest
 * entries, then every five seconds removes the ones shown and shows the next. It hides both meshes
 * and ends once the list is empty or notifications are turned off. Nothing is shown unless the
 * camera state is normal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameNotificationManager : MonoBehaviour
{
    public List<string> notifications;
    public tk2dTextMesh[] textMeshes;
    float timer;

    void OnEnable()
    {
        Messenger<string>.AddListener("Send notification", AddNotification);
        // Entries left from before the object was disabled are drained again.
        if (notifications != null && notifications.Count > 0)
        {
            timer = Time.time + 5.0f;
            StartCoroutine(NotificationsRoutine());
        }

    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("Send notification", AddNotification);

    }

    void AddNotification(string text)
    {
        if (!GlobalVars.Instance.IsNotificationEnable)
            return;

        
        notifications.Add(text);
        
        // Only the first entry starts the routine; later entries are picked up by the routine that
        // is already running.
        if (notifications.Count == 1)
        {
            timer = Time.time + 5.0f;
            StartCoroutine(NotificationsRoutine());
        }
    }

    IEnumerator NotificationsRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        ShowNotifications();
        while (true)
        {
            // The timer is checked before emptiness, so the last batch stays up for its full five
            // seconds before the meshes are hidden.
            if (timer < Time.time && notifications.Count > 0)
            {
                RemoveNotifications();
                ShowNotifications();
                timer = Time.time + 5.0f;


            }
            else if (notifications.Count == 0)
            {
                textMeshes[0].gameObject.SetActive(false);
                textMeshes[1].gameObject.SetActive(false);
                yield break;
            }
            else if (!GlobalVars.Instance.IsNotificationEnable)
            {
                notifications.Clear();
                textMeshes[0].gameObject.SetActive(false);
                textMeshes[1].gameObject.SetActive(false);
                yield break;
            }

            yield return 0;
        }
    }

    void ShowNotifications()
    {
        if (GlobalVars.Instance.cameraStates != CameraStates.normal)
            return;

        if (notifications.Count > 1)
        {
            textMeshes[0].gameObject.SetActive(true);
            textMeshes[1].gameObject.SetActive(true);
            textMeshes[0].text = notifications[0];
            textMeshes[1].text = notifications[1];

        }
        else if (notifications.Count == 1)
        {
            textMeshes[0].gameObject.SetActive(true);
            textMeshes[1].gameObject.SetActive(false);
            textMeshes[0].text = notifications[0];

        }

    }

    void RemoveNotifications()
    {
        // An active second mesh means two entries were on screen, so two are dropped; otherwise
        // only one is dropped.
        if (textMeshes[1].gameObject.activeSelf)
        {
            if (notifications.Count > 0)
                notifications.RemoveAt(0);

            if (notifications.Count > 0)
                notifications.RemoveAt(0);

        }
        else if (notifications.Count > 0)
        {
            notifications.RemoveAt(0);
        }
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        // While the camera is not in the normal state, ShowNotifications draws nothing and the
        // first mesh stays active, so this drops entries every frame until the list is empty.
        if (textMeshes[0].gameObject.activeInHierarchy && GlobalVars.Instance.cameraStates != CameraStates.normal)
        {
            RemoveNotifications();
        }
    }
}
