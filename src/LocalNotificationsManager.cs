/*
 * Schedules Android local notifications through the Area730 library. SendDaysNotifications queues
 * four one-shot reminders with fixed delays. SendProductionNotification scans all constructs for
 * the longest remaining build or production time, then either schedules one reminder under id 10
 * or cancels it. ClearAll removes every notification. The static Instance is set in Awake, so
 * calls through it need that Awake to have run.
 */
using System.Linq;
using UnityEngine;

using Area730.Notifications;

class LocalNotificationsManager : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance that ran Awake; null before any has.
    /// </summary>
    public static LocalNotificationsManager Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    public void SendDaysNotifications()
    {
        // mask ends as 3, with bits 1 and 2 set, and goes to setDefaults;
        // SendProductionNotification builds it the same way.
        int mask;

        mask = 0;
        mask |= 1;
        mask |= 2;

        // Ids 1, 2 and 3 share the day-one header and body and differ only in delay, while id 7
        // has its own text. Each notification is one-shot, alerts once and is auto-cancelled.
        NotificationBuilder builder = new NotificationBuilder(1, Utils.FindTextInLocKit("notif_local_d1_header"), Utils.FindTextInLocKit("notif_local_d1_body"));
        builder.setDefaults(mask).setAlertOnlyOnce(true).setDelay(90000000).setRepeating(false).setAutoCancel(true);
        builder.setLargeIcon("app_icon");
        builder.setSmallIcon("ic_action_notif_local_icon");
        AndroidNotifications.scheduleNotification(builder.build());

        builder = new NotificationBuilder(2, Utils.FindTextInLocKit("notif_local_d1_header"), Utils.FindTextInLocKit("notif_local_d1_body"));
        builder.setDefaults(mask).setAlertOnlyOnce(true).setDelay(176400000).setRepeating(false).setAutoCancel(true);
        builder.setLargeIcon("app_icon");
        builder.setSmallIcon("ic_action_notif_local_icon");
        AndroidNotifications.scheduleNotification(builder.build());

        builder = new NotificationBuilder(3, Utils.FindTextInLocKit("notif_local_d1_header"), Utils.FindTextInLocKit("notif_local_d1_body"));
        builder.setDefaults(mask).setAlertOnlyOnce(true).setDelay(262800000).setRepeating(false).setAutoCancel(true);
        builder.setLargeIcon("app_icon");
        builder.setSmallIcon("ic_action_notif_local_icon");
        AndroidNotifications.scheduleNotification(builder.build());

        builder = new NotificationBuilder(7, Utils.FindTextInLocKit("notif_local_d7_header"), Utils.FindTextInLocKit("notif_local_d7_body"));
        // The delays grow from id 1 to id 7, so this last reminder is scheduled furthest away.
        builder.setDefaults(mask).setAlertOnlyOnce(true).setDelay(608400000).setRepeating(false).setAutoCancel(true);
        builder.setLargeIcon("app_icon");
        builder.setSmallIcon("ic_action_notif_local_icon");
        AndroidNotifications.scheduleNotification(builder.build());
    }

    public void ClearAll()
    {
        AndroidNotifications.clearAll();
    }

    public void SendProductionNotification()
    {
        // Until save data has loaded, the method returns without scheduling or cancelling, so any
        // pending notification 10 stays as it was.
        if (!NewSaveManager.GameDataWasLoaded)
        {
            return;
        }

        int mask;
        mask = 0;
        mask |= 1;
        mask |= 2;

        // Holds the largest remaining time found so far, and each region below can only raise it.
        // Times are truncated to int, and times at or below zero are skipped.
        int maxValue = 0;

        #region Building
        // Every construct still under construction counts here, whatever its type.
        foreach (Construct build in GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.underConstruction))
        {
            if (!(build.timeToBuild > 0))
            {
                continue;
            }
            if (build.timeToBuild <= maxValue)
            {
                continue;
            }

            maxValue = (int)build.timeToBuild;
        }
        #endregion

        #region ScriptWriter
        foreach (Construct build in GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.builded && t.type == BuildingType.scriptWrittersOffice))
        {
            // Only a busy stage counts here; an idle office with leftover time is ignored. The
            // hangar, postproduction and lab regions below apply the same rule.
            ScriptersOfficeStage stage = build.GetComponentInChildren<ScriptersOfficeStage>();
            if (!stage.isStageBusy)
            {
                continue;
            }
            if (!(stage.time > 0))
            {
                continue;
            }

            if (stage.time <= maxValue)
            {
                continue;
            }

            maxValue = (int)stage.time;
        }
        #endregion

        #region Snoots
        foreach (Construct build in GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.builded && t.type == BuildingType.hangar))
        {
            // Hangars contribute the remaining time of their FilmMaking stage.
            FilmMaking stage = build.GetComponentInChildren<FilmMaking>();
            if (!(stage.busy))
            {
                continue;
            }
            if (!(stage.time > 0))
            {
                continue;
            }
            if (stage.time <= maxValue)
            {
                continue;
            }

            maxValue = (int)stage.time;
        }
        #endregion
        #region Postoffice

        foreach (Construct build in GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.builded && t.type == BuildingType.postproduction))
        {
            PostProdOfficeStage stage = build.GetComponentInChildren<PostProdOfficeStage>();
            if (!stage.busy)
            {
                continue;
            }
            if (!(stage.time > 0))
            {
                continue;
            }
            if (stage.time <= maxValue)
            {
                continue;
            }

            maxValue = (int)stage.time;
        }

        #endregion

        #region ResearchLab

        foreach (Construct build in GlobalVars.Instance.allConstructs.Where(t => t.state == Construct.States.builded && t.type == BuildingType.researchLab))
        {
            ResearchLabStage stage = build.GetComponentInChildren<ResearchLabStage>();
            if (!stage.isBusy)
            {
                continue;
            }
            if (!(stage.time > 0))
            {
                continue;
            }
            if (stage.time <= maxValue)
            {
                continue;
            }

            maxValue = (int)stage.time;
        }
        #endregion

        // In case long move production we send notification with bigger delay
        if (maxValue > 240)
        {
            // The 10 is added before scaling, so a longest time of 300 becomes 310 and a delay of
            // 310000.
            maxValue += 10;
            NotificationBuilder builder = new NotificationBuilder(10, Utils.FindTextInLocKit("notif_local_movie_header"), Utils.FindTextInLocKit("notif_local_movie_body"));
            builder.setDefaults(mask).setAlertOnlyOnce(true).setDelay(maxValue*1000).setRepeating(false).setAutoCancel(true);
            builder.setLargeIcon("app_icon");
            builder.setSmallIcon("ic_action_notif_local_icon");
            AndroidNotifications.scheduleNotification(builder.build());
        }
        else
        {
            // A longest time of 240 or less, including the case where no job is running, cancels
            // any pending id 10 reminder.
            AndroidNotifications.cancelNotification(10);
        }
    }
}
