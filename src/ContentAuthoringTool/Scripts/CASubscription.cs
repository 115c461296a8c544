/// <summary>
/// Plain data holder for one subscription: its id, folder, name, open flag, seat count, and
/// expiration and update times kept as strings.
/// </summary>
public class CASubscription : EvroNoBase
{
    public CASubscription()
    {
    }

    public int Id{ get; set; }
    public int FolderId{ get; set; }
    public string Name{ get; set; }
    public byte IsOpen{ get; set; }
    public int NumSeats{ get; set; }
    public string ExpirationDateTime{ get; set; }
    public string UpdateDateTime{ get; set; }
}
