using UnityEngine;
using BrataRen.Farmest;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Services;

/// <summary>
/// Tracks alarms by id and raises the static OnAlarm once per alarm after it expires, polling once
/// per second once Start has run.
/// </summary>
public class AlarmProvider : IProvider
{
    public delegate void AlarmAction(ulong id);

    private Dictionary<ulong, Alarm> activeAlarms;

    private bool debugMode = true;

    public void Start()
    {
        // Logging is off after Start; the true initializer only affects code that runs before
        // Start.
        debugMode = false;
        activeAlarms = new Dictionary<ulong, Alarm>();
        // The coroutine lives on Main's instance, so polling stops if that object is disabled or
        // destroyed.
        Main.GetInstance().StartCoroutine(periodicCheckForExpiredAlarms(1.0f));

    }

    public void Destroy() { }

    public void Awake() { }

    // This needs to be static because the action is used by several objects
    public static event AlarmAction OnAlarm;

    // Periodically checks if any alarm expired
    IEnumerator periodicCheckForExpiredAlarms(float waitTime)
    {
        bool forever = true;

        while (forever)
        {
            yield return new WaitForSeconds(waitTime);
            checkForExpiredAlarms();
        }
    }

    // Goes over all the active alarms to check if any of them have expired
    void checkForExpiredAlarms()
    {
        // Get all expired alarms
        List<ulong> expiredAlarms = new List<ulong>();

        foreach (KeyValuePair<ulong, Alarm> item in activeAlarms)
        {
            if (isExpired(item.Key))
            {
                expiredAlarms.Add(item.Key);
            }
        }

        // Process all expired alarms (it needs to be done in a separate loop because
        // OnAlarm can trigger a setAlarm while itearting the activeAlarms list.
        foreach (ulong alarmId in expiredAlarms)
        {
            if (activeAlarms.ContainsKey(alarmId))
            {
                // Removing before raising OnAlarm means handlers already see the id as expired,
                // and each alarm fires at most once.
                activeAlarms.Remove(alarmId);

                if (OnAlarm != null)
                {
                    OnAlarm(alarmId);
                }

                if (debugMode)
                {
                    Debug.Log("[Alarm] expired: " + alarmId);
                }
            }
        }
    }

    // Sets an alarm in "duration" amount of time from "activationTime"
    // and returns alarm "id"
    public ulong setAlarm(System.DateTime activationTime,
                          System.TimeSpan duration)
    {
        // Get an id
        ulong id;

        if (activeAlarms.Count == 0)
        {
            id = 0;
        }
        else
        {
            // Ids continue from the highest live id, e.g. keys {0, 3} give 4. Once every alarm is
            // removed, numbering restarts at 0, so ids get reused.
            id = activeAlarms.Keys.Max() + 1;
        }

        // Only reachable if the highest id is ulong.MaxValue and the sum wraps to 0; Add then
        // throws.
        if (activeAlarms.ContainsKey(id))
        {
            Debug.LogError("[Timer] Id collision error.");
        }

        // Create alarm and add it to dictionary
        Alarm alarm = new Alarm();
        alarm.id = id;
        alarm.activationTime = activationTime;
        alarm.duration = duration;

        activeAlarms.Add(id, alarm);

        if (debugMode)
        {
            Debug.Log("[Alarm] set: " + id);
        }

        return id;
    }

    // Returns the remaining time for the alarm with id "id"
    public System.TimeSpan remainingTime(ulong id)
    {
        if (!activeAlarms.ContainsKey(id))
        {
            // Unknown or already fired ids report no time left.
            return new System.TimeSpan(0);
        }

        // Compared against UTC, so activationTime must be UTC. Example: set at 12:00:00 for 30s,
        // checked at 12:00:10, gives 20s.
        System.DateTime now = System.DateTime.UtcNow;

        return expirationTime(id) - now;
    }

    // Returns the expiration time for the alarm with id "id"
    public System.DateTime expirationTime(ulong id)
    {
        if (!activeAlarms.ContainsKey(id))
        {
            return System.DateTime.UtcNow;
        }

        Alarm alarm = activeAlarms[id];
        return alarm.activationTime + alarm.duration;
    }

    public bool isExpired(ulong id)
    {
        if (!activeAlarms.ContainsKey(id))
        {
            return true;
        }

        // A zero or past duration expires on the next poll, up to one second later.
        return remainingTime(id).TotalSeconds <= 0;
    }
}

class Alarm
{

    public ulong id;

    public System.DateTime activationTime;

    public System.TimeSpan duration;

}
