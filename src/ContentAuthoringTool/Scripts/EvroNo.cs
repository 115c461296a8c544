/*
 * Represents the content tree attached to a session: the user's folders, subscription folders and
 * publications, plus the inherited status and message.
 */
using System.Collections.Generic;
using System.Xml.Serialization;



public class EvroNo : EvroNoBase
{
    public List<CAFolder> Folders;
    public List<CASubscriptionFolder> Subscriptions;
    public List<CASubscription> Publications;

    public EvroNo()
    {
    }
}
