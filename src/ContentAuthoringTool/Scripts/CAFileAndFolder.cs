/// <summary>
/// Links a file ID to a folder ID, with each side's update timestamp string.
/// </summary>
public class CAFileAndFolder : EvroNoBase
{
    public CAFileAndFolder()
    {
    }

    public int FileId { get; set; }
    public string FileUpdateDateTime { get; set; }
    public int FolderId { get; set; }
    public string FolderUpdateDateTime { get; set; }
}
