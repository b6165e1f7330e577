// Stand-in replacement for the NotificationCenter plug-in, written from its callers: observers
// register a method name; PostNotification calls that method on each live observer.
#nullable disable
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    static NotificationCenter defaultCenter;
    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    /// <summary>Made on demand on an object of its own that survives scene loads.</summary>
    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                var holder = new GameObject("Default Notification Center");
                DontDestroyOnLoad(holder);
                defaultCenter = holder.AddComponent<NotificationCenter>();
            }
            return defaultCenter;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.TryGetValue(name, out var list)) observers[name] = list = new List<Component>();
        if (!list.Contains(observer)) list.Add(observer);
    }

    public void RemoveObserver(Component observer, string name)
    {
        if (observers.TryGetValue(name, out var list)) list.Remove(observer);
    }

    public void PostNotification(Component sender, string name)
    {
        if (!observers.TryGetValue(name, out var list)) return;
        list.RemoveAll(o => o == null);
        foreach (var observer in list.ToArray())
            if (observer) Engine.Call(observer, name, null, false);
    }
}
