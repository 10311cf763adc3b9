/*
 * Routes named events through one multicast delegate per name. StartListening adds a listener to
 * the name's delegate and StopListening removes it. A listener added twice is called twice per
 * trigger. TriggerEvent calls nothing when the name is unknown or when every listener of that name
 * has been removed, which leaves the delegate null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named game events: listeners subscribe by name and TriggerEvent calls each listener of that name.
/// </summary>
public static class EventManager
{
    static Dictionary<string, Action<GameEventArg>> eventDictionary = new Dictionary<string, Action<GameEventArg>>();

    public static void StartListening(string eventName, Action<GameEventArg> listener)
    {
        Action<GameEventArg> thisEvent;
        eventDictionary.TryGetValue(eventName, out thisEvent);
        eventDictionary[eventName] = thisEvent + listener;
    }

    public static void StopListening(string eventName, Action<GameEventArg> listener)
    {
        Action<GameEventArg> thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            eventDictionary[eventName] = thisEvent - listener;
        }
    }

    public static void TriggerEvent(string eventName, GameEventArg arg)
    {
        Action<GameEventArg> thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent) && thisEvent != null)
        {
            thisEvent(arg);
        }
    }
}
