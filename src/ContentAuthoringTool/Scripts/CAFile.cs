/// <summary>
/// Holds file metadata. The copy constructor copies each property one by one, and IsPublic is a
/// byte flag that defaults to 1 on new instances.
/// </summary>
public class CAFile : EvroNoBase
{
    byte _isPublic = (byte)1;

    public CAFile()
    {
    }

    public CAFile(CAFile file)
    {
        Id = file.Id;
        Title = file.Title;
        Description = file.Description;
        Thumbnail = file.Thumbnail;
        S3Name = file.S3Name;
        IsPublic = file.IsPublic;
        UpdateDateTime = file.UpdateDateTime;
    }

    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Thumbnail { get; set; }
    public string S3Name { get; set; }
    public byte IsPublic { get { return _isPublic; } set { _isPublic = value; } }
    public string UpdateDateTime { get; set; }
}
