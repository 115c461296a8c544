// Stand-in for the Unify wiki Notification (project variant): who posted it, its name and any payload as object.
using UnityEngine;

public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component sender, string name) : this(sender, name, null) { }

    public Notification(Component sender, string name, object data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}
