/*
 * StartListening builds one multicast UnityAction per name. TriggerEvent calls that name's
 * listeners in the order they were added and does nothing for a name that was never listened to.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events without arguments. Listeners stay registered for the whole run.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityAction listeners;
        // For a new name TryGetValue leaves null, and null plus a listener is just that listener.
        // Adding the same listener twice makes it run twice.
        events.TryGetValue(eventName, out listeners);
        events[eventName] = listeners + listener;
    }

    public static void TriggerEvent(string eventName)
    {
        UnityAction listeners;
        if (events.TryGetValue(eventName, out listeners))
        {
            listeners.Invoke();
        }
    }
}
