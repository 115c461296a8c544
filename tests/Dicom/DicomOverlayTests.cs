/*
 * Checks the text overlays the widget fills from the open slice's DICOM tags. Bad or absent tags
 * leave their fields blank, and closing the set empties the overlays and sets the level/window
 * overlay to 0%.
 */
using Xunit;

public class DicomOverlayTests : DicomTest
{
    [Fact]
    public void TheOverlaysShowThePatientTheInstitutionAndTheScanOfTheSlice()
    {
        if (Isolated()) return;
        Set("Head");
        Scene();
        Run("key LeftAlt+D", "frames 3");

        Open("Head");

        // Tag dates are written as YYYYMMDD and shown as MM/DD/YY, so 19800512 becomes 05/12/80;
        // the slice reads as index over last index, 0/2.
        Assert.Equal("Name: Doe^Jane\nSex: F\nID: P-17\nBirthdate: 05/12/80", Text("PatientInfo"));
        Assert.Equal("Institute: General Hospital\nPhysician: House^Greg\nDate: 06/15/15", Text("Institute"));
        Assert.Equal("Slice: 0/2\nMode: CT\nThickness: 2.5\nPosition: HFS", Text("Tech"));
        Assert.Equal("Level: 50%\nWindow: 3%", Text("LevelWindow"));

        Settle();
        Wheel(W + "/Texture", 0.1f);
        Assert.StartsWith("Slice: 1/2\n", Text("Tech"));
        NoFaults();
    }

    [Fact]
    public void MissingOrBadTagsLeaveTheirFieldsBlankAndClosingClearsTheOverlays()
    {
        if (Isolated()) return;
        // Only three tags are written: a valid name, a birth date with month 13 and day 32, and a
        // study date holding only a year, so only the name shows.
        Set("Head", tags: new[] { (0x00100010u, "PN", "Doe^Jane"), (0x00100030u, "DA", "19801332"), (0x00080020u, "DA", "2015") });
        Scene();
        Run("key LeftAlt+D", "frames 3");
        Open("Head");

        Assert.Equal("Name: Doe^Jane\nSex: \nID: \nBirthdate: ", Text("PatientInfo"));
        Assert.Equal("Institute: \nPhysician: \nDate: ", Text("Institute"));
        Assert.Equal("Slice: 0/2\nMode: \nThickness: \nPosition: ", Text("Tech"));

        Settle();
        Click(W + "/Close");

        Assert.Equal("", Text("PatientInfo"));
        Assert.Equal("", Text("Institute"));
        Assert.Equal("", Text("Tech"));
        Assert.Equal("Level: 0%\nWindow: 0%", Text("LevelWindow"));
        NoFaults();
    }
}
