/*
 * Drives the user-database tools through console commands against pages published with fixed
 * answers, then checks the request log, the shown texts and the log. AddUserPanel builds the
 * component set each add-user test needs: the structure component's PHP directory, the add-user
 * request's address and the add-user GUI, which is opened one frame after it is added. Each test
 * publishes its pages before any request is made, and a page's answer can be replaced between
 * steps.
 */
using UnityEngine;
using Xunit;

// The legacy PHP user database tools, against PHP pages published on the web-service stand-in.
public class PhpUserToolsTests : WebServiceTest
{
    void AddUserPanel()
    {
        Run("new UserTools",
            "add UserTools UserStructureDB",
            "set UserTools UserStructureDB.urlToPhpDir http://db.example/php",
            "add UserTools wwwAddNewUser",
            "set UserTools wwwAddNewUser.url http://db.example/php/addNewUser.php?",
            "add UserTools gui_AddUser",
            "frames 1",
            "gui \"Add User\"",
            "frames 1");
    }

    [Fact]
    public void AnAvailableUserIdCanBeAddedWithItsDetails()
    {
        if (Isolated()) return;
        // An answer of "1" marks the ID as free, which the panel shows as "User ID is available".
        WebFile("db.example/php/isUsernameAvailable.php", "1");
        WebFile("db.example/php/addNewUser.php", "User added");
        AddUserPanel();

        // Three frames after the check give the GET time to answer before the shown texts are
        // read.
        Run("gui \"User ID\" ana.k", "frames 1", "gui \"Check Availability\"", "frames 3");
        Assert.Contains("User ID is available", GUI.shownTexts);
        Assert.Contains("GET /db.example/php/isUsernameAvailable.php -> 200", requests);

        // Email is never filled, so the POST below still carries email= with no value, and the
        // password shows only as *** in the request log.
        Run("gui \"First Name\" Ana", "gui \"Last Name\" Kovač", "gui Password secret12", "frames 1", "gui Submit", "frames 3");

        // the details go in the request's body, not in its address
        Assert.Contains("POST /db.example/php/addNewUser.php loginID=ana.k firstName=Ana lastName=Kovač email= password=*** -> 200", requests);
        Assert.Contains("[Log] User added", log);
    }

    [Fact]
    public void ATakenOrUnreadableAnswerKeepsTheFormFromSubmitting()
    {
        if (Isolated()) return;
        // "0" marks the ID as taken; with the rest of the form filled in, Submit still sends
        // nothing to addNewUser.php.
        WebFile("db.example/php/isUsernameAvailable.php", "0");
        AddUserPanel();
        Run("gui \"User ID\" admin", "gui \"First Name\" A", "gui \"Last Name\" B", "gui Password secret12", "frames 1",
            "gui \"Check Availability\"", "frames 3", "gui Submit", "frames 3");
        Assert.Contains("User ID is not available", GUI.shownTexts);
        Assert.DoesNotContain("addNewUser.php", requests);

        // The same page now answers with text that can't be parsed; the check logs it and leaves
        // the button in place.
        WebFile("db.example/php/isUsernameAvailable.php", "<b>Warning</b>: mysql_connect()");
        Run("gui \"Check Availability\"", "frames 3");
        Assert.Contains("Could not parse return val: <b>Warning</b>: mysql_connect()", log);
        Assert.Contains("Check Availability", GUI.shownTexts);   // it can be asked again
    }

    [Fact]
    public void TheRawPageCallsPrintWhatThePagesAnswer()
    {
        if (Isolated()) return;
        // The raw calls run on their own within three frames of being added, with no GUI step, and
        // each logs the page's body; getNameByFrame gets its frame set before it runs.
        WebFile("db.example/php/first.php", "Connected to the anatomy database");
        WebFile("db.example/php/getNameByFrame.php", "Femur_L");
        Run("new Probe",
            "add Probe firstCallToPhp",
            "set Probe firstCallToPhp.url http://db.example/php/first.php",
            "add Probe getNameByFrame",
            "set Probe getNameByFrame.url http://db.example/php/getNameByFrame.php?",
            "set Probe getNameByFrame.frame 1204",
            "new Broken",
            "add Broken firstCallToPhp",
            "set Broken firstCallToPhp.url http://db.example/php/gone.php",
            "frames 3");

        Assert.Contains("[Log] Connected to the anatomy database", log);
        Assert.Contains("[Log] Femur_L", log);
        Assert.Contains("There was an error getting the high score: ", log);
    }
}
