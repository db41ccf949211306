using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queues game events and, once a frame, offers each to the listeners registered for its name.
/// </summary>
public class EventManager : MonoBehaviour
{
	private static EventManager manager;
	
	private Dictionary<string, List<IEventListener>> listeners = new Dictionary<string, List<IEventListener>>();
	private List<IEvent> queue = new List<IEvent>();
	
	/// <summary>
	/// Made on first use on an object of its own; a level load destroys it with its scene and its
	/// listeners, so the next use makes a new one.
	/// </summary>
	public static EventManager instance
	{
		get
		{
			if (!manager)
			{
				manager = new GameObject("EventManager").AddComponent<EventManager>();
			}
			return manager;
		}
	}
	
	public void AddListener(IEventListener listener, string eventName)
	{
		if (!listeners.ContainsKey(eventName))
		{
			listeners[eventName] = new List<IEventListener>();
		}
		if (!listeners[eventName].Contains(listener))
		{
			listeners[eventName].Add(listener);
		}
	}
	
	public void QueueEvent(IEvent evt)
	{
		queue.Add(evt);
	}
	
	public int getNumEvents()
	{
		return queue.Count;
	}
	
	/// <summary>
	/// Oldest first, each event goes to its listeners in the order they registered until one
	/// takes it; one that nobody takes stays queued for the next frame. Events queued meanwhile
	/// wait for the next frame too.
	/// </summary>
	void Update()
	{
		foreach (IEvent evt in queue.ToArray())
		{
			List<IEventListener> takers;
			if (!listeners.TryGetValue(evt.GetName(), out takers))
			{
				continue;
			}
			foreach (IEventListener listener in takers.ToArray())
			{
				if (listener.HandleEvent(evt))
				{
					queue.Remove(evt);
					break;
				}
			}
		}
	}
}
