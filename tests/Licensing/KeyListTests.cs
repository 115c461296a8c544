/*
 * Checks the signed-in user's key lists. With no keys, both the user panel and the security panel
 * show their empty state. With one expired key submitted as the service would send it, the user
 * panel's row shows it as expired and offers no action.
 */
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class KeyListTests : WebServiceTest
{
    [Fact]
    public void TheSignedInUsersKeyListsAreEmpty()
    {
        if (Isolated()) return;
        WriteDeviceID();
        StartSignedIn();
        OpenUserPanel();

        Assert.True(Find(UserPanel + "/Keys/NoKeys").activeSelf);
        Assert.Equal(0, Find(UserPanel + "/Keys/List").transform.childCount);
        // The log must also report zero applicable keys.
        Assert.Contains("applicableKeys count: 0", log);
        // the security panel's list too
        SecuritySignIn("ann@school.example", "secret123");
        Assert.True(Find(Security + "/User/Keys/Empty").activeSelf);
        // The one child counted here is the Empty marker itself, so no key rows were added.
        Assert.Equal(1, Find(Security + "/User/Keys").transform.childCount);
    }

    [Fact]
    public void AnExpiredKeyRowReadsExpiredOffersNoActionAndNamesItOnce()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserPanel();

        // A key of type 23 that ExpiredKey dates three days past, named with the product's name.
        KeyModel.use.SubmitUserKeysDataFromAPI(new[] { ExpiredKey("K-0001", 23, "ObvoRa 3D for Desktop") });
        Run("frames 2");

        string row = UserPanel + "/Keys/List/GeneralUserKey(Clone)";
        Assert.False(Find(UserPanel + "/Keys/NoKeys").activeSelf);
        Assert.Equal("Expired", Get<UILabel>(row + "/Days").text);
        Assert.Equal(Color.red, Get<UILabel>(row + "/Days").color);
        Assert.Equal("NA", Get<UILabel>(row + "/Count").text);
        Assert.Equal("Key ID: K-0001", Get<UILabel>(row + "/More/KeyID").text);
        // the brand in place of the product's name, "for" once
        Assert.Equal("Key Name: ObvoRa Med for Desktop", Get<UILabel>(row + "/More/KeyName").text);
        Assert.False(Find(row + "/Action").activeSelf);
    }
}
