/// <summary>
/// A CAFolder that also carries the id and name of its subscription.
/// </summary>
public class CASubscriptionFolder : CAFolder
{
    public CASubscriptionFolder()
    {
    }

    public int SubscriptionId { get; set; }
    public string SubscriptionName { get; set; }
}
