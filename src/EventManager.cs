using System.Collections.Generic;
using UnityEngine;

public class EventManager : GenericSingleton<EventManager>
{
    public delegate void EventDelegate<T>(T e);

    private Dictionary<System.Type, List<EventDelegate<GameEventType.GameEvent>>> listeners = new Dictionary<System.Type, List<EventDelegate<GameEventType.GameEvent>>>();

    public void AddListener<T>(EventDelegate<T> listener) where T : GameEventType.GameEvent
    {
        List<EventDelegate<GameEventType.GameEvent>> list;
        if (!listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<EventDelegate<GameEventType.GameEvent>>();
            listeners[typeof(T)] = list;
        }
        list.Add(e => listener((T)e));
    }

    /// <summary>
    /// Calls the listeners of the event's exact type in the order they were added. A copy is walked,
    /// so listeners added meanwhile only hear later events.
    /// </summary>
    public void TriggerEvent(GameEventType.GameEvent e)
    {
        List<EventDelegate<GameEventType.GameEvent>> list;
        if (listeners.TryGetValue(e.GetType(), out list))
        {
            foreach (EventDelegate<GameEventType.GameEvent> listener in list.ToArray())
            {
                listener(e);
            }
        }
    }
}
