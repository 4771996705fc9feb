// Stand-in for NGUI's EventDelegate: a callback kept in a list, optionally called once.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		Add(list, callback, false);
	}

	public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach(EventDelegate d in list) {
			if(d.callback == callback)
				return;
		}
		list.Add(new EventDelegate(callback) { oneShot = oneShot });
	}

	/// <summary>
	/// Removes every match and throws on null; NGUI removes the first only, returning false on
	/// null.
	/// </summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.callback == callback) > 0;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if(list == null)
			return;
		foreach(EventDelegate d in new List<EventDelegate>(list)) {
			if(d.oneShot)
				list.Remove(d);
			if(d.callback != null)
				d.callback();
		}
	}
}
