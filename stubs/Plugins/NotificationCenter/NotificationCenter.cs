// Stand-in for the Unify wiki NotificationCenter (project variant): observers per name, each post delivered by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    static NotificationCenter defaultCenter;

    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    // Created on first use, and again after it has been destroyed; it outlives level loads like the observers kept with it.
    public static NotificationCenter DefaultCenter()
    {
        if (!defaultCenter)
        {
            var go = new GameObject("Default Notification Center");
            DontDestroyOnLoad(go);
            defaultCenter = go.AddComponent<NotificationCenter>();
        }
        return defaultCenter;
    }

    public void AddObserver(Component observer, string name)
    {
        if (string.IsNullOrEmpty(name)) return;
        List<Component> list;
        if (!observers.TryGetValue(name, out list)) observers[name] = list = new List<Component>();
        if (!list.Exists(o => ReferenceEquals(o, observer))) list.Add(observer);
    }

    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (name != null && observers.TryGetValue(name, out list)) list.RemoveAll(o => ReferenceEquals(o, observer));
    }

    public void PostNotification(Component sender, string name) { Post(new Notification(sender, name)); }

    public void PostNotification(Component sender, string name, object data) { Post(new Notification(sender, name, data)); }

    void Post(Notification notification)
    {
        List<Component> list;
        if (string.IsNullOrEmpty(notification.name) || !observers.TryGetValue(notification.name, out list)) return;
        // Iterate over a copy: handlers may add or remove observers; one removed meanwhile is skipped, a destroyed one pruned.
        foreach (Component observer in list.ToArray())
        {
            if (!list.Exists(o => ReferenceEquals(o, observer))) continue;
            if (!observer)
            {
                list.RemoveAll(o => ReferenceEquals(o, observer));
                continue;
            }
            observer.gameObject.SendMessage(notification.name, notification, SendMessageOptions.DontRequireReceiver);
        }
    }
}
