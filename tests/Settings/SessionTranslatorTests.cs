/*
 * Checks the session translator tool, which works through IMGUI buttons clicked by label with the
 * gui command. The first test writes two sessions, loads them and saves their English strings to a
 * tab file. The Chinese column is filled only where the term table already knows the string. It
 * then applies a translated tab file and checks the sessions saved into a Chinese subfolder, with
 * the originals left alone. The second test cancels the file dialog and expects nothing to be
 * loaded or saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J209 the session translator tool: English strings of sessions to a tab file, a translated tab file back to sessions.
public class SessionTranslatorTests : SettingsTest
{
    /// <summary>
    /// Writes a minimal session XML under the data folder's sessions directory, creating it if
    /// needed. The optional tag becomes a single TagData entry.
    /// </summary>
    string Session(string name, string title, string description, string tag = null)
    {
        string path = Path.Combine(dataFolder, "sessions", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><AnatomySession><sessionName>" + title + "</sessionName><sessionDisc>"
            + description + "</sessionDisc>" + (tag == null ? "" : "<tags><TagData><tagName>" + tag + "</tagName></TagData></tags>") + "</AnatomySession>");
        return path;
    }

    [Fact]
    public void TheToolWritesTheSessionsStringsThenResavesTheSessionsTranslated()
    {
        if (Isolated()) return;
        TranslatedTerms();
        string heart = Session("heart.cas", "Heart", "The chambers of the heart", "Cardio");
        string lung = Session("lung.cas", "Lung", "The lobes of the lung");
        Started();
        // The translator is a plain component on a new object, and its buttons are reached through
        // the gui command with their labels.
        Run("new Tools/Translator", "add Tools/Translator SessionTranslator", "frames 1");

        // The first button is handed both paths, separated by a semicolon; the second loads the
        // chosen files.
        Run("gui \"Open multiple session files\" " + heart + ";" + lung, "gui \"Load session files\"", "frames 2");
        string strings = Path.Combine(dataFolder, "sessions", "strings");
        // The tool adds .txt to the given path. Its rows are a header, then each session's name,
        // description and tags in file order.
        Run("gui \"Save session files data\" " + strings, "gui \"Save current data to text file\"", "frames 2");
        // the known Chinese term is filled in from the term table
        Assert.Equal(new[] { "English\tChinese", "Heart\t心脏", "The chambers of the heart\t", "Cardio\t", "Lung\t", "The lobes of the lung\t" },
            File.ReadAllLines(strings + ".txt"));

        // a translator's file: quotes and case do not matter; a string it lacks stays English
        string translated = Path.Combine(dataFolder, "sessions", "translated.txt");
        // The quoted, lower-case row still matches Heart. Cardio has no row, so the tag should
        // stay English and be logged.
        File.WriteAllLines(translated, new[] { "English\tChinese", "\"heart\"\t\"心脏\"", "The chambers of the heart\t心脏的腔室", "Lung\t肺", "The lobes of the lung\t肺叶" });
        Run("gui \"Select a translated file\" " + translated, "gui \"Apply translations and re-save sessions using a tab-delimited file\"", "frames 2");

        // Translated sessions are saved to a Chinese folder beside the sources, under the same
        // file names.
        var session = PelteTo.Utilities.Deserialize<AnatomySession>(File.ReadAllText(Path.Combine(dataFolder, "sessions", "Chinese", "heart.cas")));
        Assert.Equal("心脏", session.sessionName);
        Assert.Equal("心脏的腔室", session.sessionDisc);
        Assert.Equal("Cardio", session.tags[0].tagName);
        // A string missing from the translated file is logged with the session's file name and
        // left as it was.
        Assert.Contains("Translation key not found in session named heart.cas: Cardio", log);
        Assert.Equal("肺", PelteTo.Utilities.Deserialize<AnatomySession>(File.ReadAllText(Path.Combine(dataFolder, "sessions", "Chinese", "lung.cas"))).sessionName);
        // The source session file keeps its English name.
        Assert.Equal("Heart", PelteTo.Utilities.Deserialize<AnatomySession>(File.ReadAllText(heart)).sessionName);
    }

    [Fact]
    public void ACancelledDialogLoadsAndSavesNothing()
    {
        if (Isolated()) return;
        Started();
        Run("new Tools/Translator", "add Tools/Translator SessionTranslator", "frames 1");

        // With no paths given the dialog counts as cancelled, and the tool logs that.
        Run("gui \"Load session files\"", "frames 2");
        Assert.Contains("[Open Multiple Files] Canceled", log);
        // with no sessions read the save button is not shown: the dialog is never asked
        string strings = Path.Combine(dataFolder, "strings");
        // A path is supplied here, yet no strings file appears, because nothing was loaded to
        // save.
        Run("gui \"Save session files data\" " + strings, "gui \"Save current data to text file\"", "frames 2");
        Assert.False(File.Exists(strings + ".txt"));
    }
}
