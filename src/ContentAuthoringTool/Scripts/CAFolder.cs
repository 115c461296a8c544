/*
 * Holds folder metadata plus its file list. The copy constructor copies the metadata but gives the
 * copy a new empty Files list, and it does not copy UniqueId.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


public class CAFolder : EvroNoBase
{
    public List<CAFile> Files;

    public CAFolder()
    {
    }

    public CAFolder(CAFolder folder)
    {
        Id = folder.Id;
        UserId = folder.UserId;
        Name = folder.Name;
        IsPublic = folder.IsPublic;
        UpdateDateTime = folder.UpdateDateTime;
        Files = new List<CAFile>();

    }

    public int Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public byte IsPublic { get; set; }
    public string UpdateDateTime { get; set; }
    public string UniqueId{ get; set; }

}
