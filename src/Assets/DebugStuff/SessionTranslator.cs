/*
 * Pulls the visible text out of anatomy session files into a tab-delimited English/Chinese sheet,
 * and writes translated copies of those sessions back out. OnGUI buttons open file dialogs whose
 * callbacks only store a path and raise a flag. Update picks up each flag on the next frame and
 * runs the matching work. Loading reads every chosen session into outputEnglish, and saving writes
 * that list with any known Chinese text from EnglishChineseLookup. Applying parses an edited sheet
 * into translatedLookup, then rewrites each loaded session through TranslateAndWriteOutSession and
 * FindTranslation. sessionFilesLoaded drives both the save and apply steps and the GUI, so loading
 * must come first.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SessionTranslator : MonoBehaviour
{
    /// <summary>
    /// Paths from the last multi-select dialog. Start sets it to an empty array so OnGUI can test
    /// Length, and the save and apply buttons stay hidden until it has entries.
    /// </summary>
    string[] sessionFilesLoaded;
    /// <summary>
    /// Distinct source strings in first-seen order across all loaded sessions; the Contains checks
    /// keep each text once even when it recurs in several files.
    /// </summary>
    List<string> outputEnglish = new List<string>();
    /// <summary>
    /// Request flags like this one are set from dialog callbacks and cleared by Update before it
    /// runs the work, so each request runs once even if the work throws.
    /// </summary>
    bool readNewSessions;
    bool saveData;
    bool applyData;
    string saveDataPath = string.Empty;
    string applyDataPath = string.Empty;
    /// <summary>
    /// Reference translations read only by SaveEnglishOutput, which looks entries up by lowercased
    /// text.
    /// </summary>
    Dictionary<string, string> EnglishChineseLookup = new Dictionary<string, string>();
    /// <summary>
    /// Filled from the edited sheet by an apply step and read by FindTranslation; cleared at the
    /// start of each apply so rows from an earlier sheet do not carry over.
    /// </summary>
    Dictionary<string, string> translatedLookup = new Dictionary<string, string>();
    /// <summary>
    /// Paths of rewritten sessions listed by OnGUI; only ReadNewSessions clears it, so repeated
    /// applies append to it.
    /// </summary>
    List<string> outputTranslatedFiles = new List<string>();
    /// <summary>
    /// Used only in FindTranslation warnings, to name the file a missing key came from.
    /// </summary>
    string currentSessionName = string.Empty;

    private void Start()
    {
        sessionFilesLoaded = new string[0];
        // Replaces the empty dictionary from the field initializer before any save can run, since
        // saving needs sessions loaded first.
        EnglishChineseLookup = I2.Loc.ScriptLocalization_CS.GetEnglishLookup(2);
    }

    private void Update()
    {
        // Work runs here rather than in the dialog callbacks, one frame after the flag is set; if
        // several flags are raised in the same frame, load, save and apply run in that order.
        if (readNewSessions)
        {
            readNewSessions = false;
            ReadNewSessions();
        }
        if (saveData)
        {
            saveData = false;
            SaveEnglishOutput(saveDataPath);
        }
        if (applyData)
        {
            applyData = false;
            ApplDataUsingFile_v2(applyDataPath);
        }
    }

    private void OnGUI()
    {
        // Fixed area inset 10 px from the top-left, sized 1014 by 758.
        GUILayout.BeginArea(new Rect(10, 10, 1024 - 10, 768 - 10));
        GUILayout.Label("        Session Translator Tool");
        GUILayout.Space(10);

        if (GUILayout.Button("Load session files", GUILayout.Width(200)))
        {
            // The callback only records the paths and raises readNewSessions; parsing waits for
            // Update.
            FileBrowser.OpenMultipleFilesPanel("Open multiple session files", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), new string[] { "csSession", "cas" }, "Open sessions",
                (bool canceled, string[] filePathArray) =>
                {
                    if (canceled)
                    {
                        Debug.Log("[Open Multiple Files] Canceled");
                        return;
                    }
                    sessionFilesLoaded = new string[filePathArray.Length];
                    sessionFilesLoaded = filePathArray;
                    readNewSessions = true;
                }
            );
        }
        // Save and apply both depend on sessionFilesLoaded or the data read from it, so their
        // buttons appear only after a load.
        if (sessionFilesLoaded.Length > 0)
        {
            if (GUILayout.Button("Save current data to text file", GUILayout.Width(200)))
            {
                // Only the path is recorded here; SaveEnglishOutput writes the file on the next
                // Update.
                FileBrowser.SaveFilePanel("Save session files data", "Save session files data", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), string.Empty, new string[] { "txt" }, null,
                    (bool canceled, string filePath) =>
                    {
                        if (canceled)
                        {
                            Debug.Log("[Save File] Canceled");
                            return;
                        }
                        saveDataPath = filePath;
                        saveData = true;
                        Debug.Log("[Save File] You can now save the file to the path: " + filePath);
                    }
                );
            }

            if (GUILayout.Button("Apply translations and re-save sessions using a tab-delimited file", GUILayout.Width(410)))
            {
                // The chosen sheet is parsed by ApplDataUsingFile_v2, which then rewrites every
                // loaded session.
                FileBrowser.OpenFilePanel("Select a translated file", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), new string[] { "txt" }, null,
                    (bool canceled, string filePath) =>
                    {
                        if (canceled)
                        {
                            Debug.Log("[Open File] Canceled");
                            return;
                        }
                        applyDataPath = filePath;
                        applyData = true;
                        Debug.Log("[Open File] Selected file: " + filePath);
                    }
                );
            }
            GUILayout.Space(10);
            // Once any session has been rewritten, the list shows the new files instead of the
            // inputs; loading new sessions clears it and switches back.
            if (outputTranslatedFiles.Count > 0)
            {
                GUILayout.Label("Re-saved the follwing session files with new translations:");
                foreach (string outLine in outputTranslatedFiles)
                {
                    GUILayout.Label(outLine);
                }
            }
            else
            {
                GUILayout.Label("Read in data from the following session files:");
                for (int i = 0; i < sessionFilesLoaded.Length; i++)
                {
                    GUILayout.Label(sessionFilesLoaded[i]);
                }
            }
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// Rebuilds the extracted text from scratch for the current selection and resets the
    /// rewritten-file list.
    /// </summary>
    private void ReadNewSessions()
    {
        outputEnglish.Clear();
        outputTranslatedFiles.Clear();

        for (int i = 0; i < sessionFilesLoaded.Length; i++)
        {
            ReadInSession(sessionFilesLoaded[i]);
        }        
    }

    /// <summary>
    /// Parses one session and appends each not-yet-seen text from the same fields, in the same
    /// order, that TranslateAndWriteOutSession replaces. A field added to only one of the two
    /// methods is either never exported or never translated.
    /// </summary>
    private void ReadInSession(string path)
    {
        string curSessionFileJSON = System.IO.File.ReadAllText(path);
        // Read and parse exceptions are not caught here, so one unreadable file stops the files
        // after it from being read.
        AnatomySession curSession = PelteTo.Utilities.Deserialize<AnatomySession>(curSessionFileJSON);

        //session information
        if (!outputEnglish.Contains(curSession.sessionName))
        {
            outputEnglish.Add(curSession.sessionName);
        }
        if (!outputEnglish.Contains(curSession.sessionDisc))
        {
            outputEnglish.Add(curSession.sessionDisc);
        }

        //tags
        foreach (TagData curTagData in curSession.tags)
        {
            if (!outputEnglish.Contains(curTagData.tagName))
            {
                outputEnglish.Add(curTagData.tagName);
            }
        }

        //landmarks
        foreach (LandmarkData curLandmarkData in curSession.allLandmarks)
        {
            if (!outputEnglish.Contains(curLandmarkData.label))
            {
                outputEnglish.Add(curLandmarkData.label);
            }
        }

        //notes (may appear twice with prese slide(s))
        foreach (NoteData curNoteData in curSession.currentState.notes)
        {
            if (!outputEnglish.Contains(curNoteData.text))
            {
                outputEnglish.Add(curNoteData.text);
            }
        }

        //callouts (may appear twice with present slide(s))
        foreach (CalloutData curCalloutData in curSession.currentState.callouts)
        {
            if (!outputEnglish.Contains(curCalloutData.text))
            {
                outputEnglish.Add(curCalloutData.text);
            }
        }

        //only saved with Cyber Presenter sessions (present slides)
        foreach (PresenterSlideData_v1 curSlideData in curSession.slides)
        {
            // Every slide adds its title, text, all three multiple-choice answers and its pick and
            // match labels, whichever mode it uses; blank strings are dropped only when
            // SaveEnglishOutput writes the sheet.
            if (!outputEnglish.Contains(curSlideData.title))
            {
                outputEnglish.Add(curSlideData.title);
            }
            if (!outputEnglish.Contains(curSlideData.slideText))
            {
                outputEnglish.Add(curSlideData.slideText);
            }
            //pick mode landmarks
            foreach (LandmarkData curLandmarkData in curSlideData.pickModeData.correctLandmarks)
            {
                if (!outputEnglish.Contains(curLandmarkData.label))
                {
                    outputEnglish.Add(curLandmarkData.label);
                }
            }
            //multiple choice mode answers
            if (!outputEnglish.Contains(curSlideData.multiChoiceModeData.answer1))
            {
                outputEnglish.Add(curSlideData.multiChoiceModeData.answer1);
            }
            if (!outputEnglish.Contains(curSlideData.multiChoiceModeData.answer2))
            {
                outputEnglish.Add(curSlideData.multiChoiceModeData.answer2);
            }
            if (!outputEnglish.Contains(curSlideData.multiChoiceModeData.answer3))
            {
                outputEnglish.Add(curSlideData.multiChoiceModeData.answer3);
            }
            //label match mode landmarks and "answers"
            foreach (LabelMatchModeData.MatchData curMatchData in curSlideData.labelMatchModeData.data)
            {
                foreach (LandmarkData curLandmarkData in curMatchData.correctLandmarks)
                {
                    if (!outputEnglish.Contains(curLandmarkData.label))
                    {
                        outputEnglish.Add(curLandmarkData.label);
                    }
                }
                if (!outputEnglish.Contains(curMatchData.label))
                {
                    outputEnglish.Add(curMatchData.label);
                }
            }
            //notes
            foreach (NoteData curNoteData in curSlideData.slideState.notes)
            {
                if (!outputEnglish.Contains(curNoteData.text))
                {
                    outputEnglish.Add(curNoteData.text);
                }
            }
            //callouts
            foreach (CalloutData curCalloutData in curSlideData.slideState.callouts)
            {
                if (!outputEnglish.Contains(curCalloutData.text))
                {
                    outputEnglish.Add(curCalloutData.text);
                }
            }
        }
    }

    /// <summary>
    /// Re-reads the session from disk rather than reusing what ReadInSession parsed. It replaces
    /// each field FindTranslation can match, leaves unmatched fields in English, and saves the
    /// result to a "Chinese" subfolder beside the original.
    /// </summary>
    private void TranslateAndWriteOutSession(string path)
    {
        //read the session in
        string curSessionFileJSON = System.IO.File.ReadAllText(path);
        AnatomySession curSession = PelteTo.Utilities.Deserialize<AnatomySession>(curSessionFileJSON);
        // Shared out variable; it is only read after FindTranslation returns true.
        string translation = string.Empty;

        if (FindTranslation(curSession.sessionName, out translation))
        {
            curSession.sessionName = translation;
        }
        if (FindTranslation(curSession.sessionDisc, out translation))
        {
            curSession.sessionDisc = translation;
        }

        //tags
        foreach (TagData curTagData in curSession.tags)
        {
            if (FindTranslation(curTagData.tagName, out translation))
            {
                curTagData.tagName = translation;
            }
        }

        //landmarks
        foreach (LandmarkData curLandmarkData in curSession.allLandmarks)
        {
            if (FindTranslation(curLandmarkData.label, out translation))
            {
                curLandmarkData.label = translation;
            }
        }

        //notes (may appear twice with prese slide(s))
        foreach (NoteData curNoteData in curSession.currentState.notes)
        {
            if (FindTranslation(curNoteData.text, out translation))
            {
                curNoteData.text = translation;
            }
        }

        //callouts (may appear twice with present slide(s))
        foreach (CalloutData curCalloutData in curSession.currentState.callouts)
        {
            if (FindTranslation(curCalloutData.text, out translation))
            {
                curCalloutData.text = translation;
            }
        }

        //only saved with Cyber Presenter sessions (present slides)
        foreach (PresenterSlideData_v1 curSlideData in curSession.slides)
        {
            if (FindTranslation(curSlideData.title, out translation))
            {
                curSlideData.title = translation;
            }
            if (FindTranslation(curSlideData.slideText, out translation))
            {
                curSlideData.slideText = translation;
            }
            //pick mode landmarks
            foreach (LandmarkData curLandmarkData in curSlideData.pickModeData.correctLandmarks)
            {
                if (FindTranslation(curLandmarkData.label, out translation))
                {
                    curLandmarkData.label = translation;
                }
            }
            //multiple choice mode answers
            if (FindTranslation(curSlideData.multiChoiceModeData.answer1, out translation))
            {
                curSlideData.multiChoiceModeData.answer1 = translation;
            }
            if (FindTranslation(curSlideData.multiChoiceModeData.answer2, out translation))
            {
                curSlideData.multiChoiceModeData.answer2 = translation;
            }
            if (FindTranslation(curSlideData.multiChoiceModeData.answer3, out translation))
            {
                curSlideData.multiChoiceModeData.answer3 = translation;
            }
            //label match mode landmarks and "answers"
            foreach (LabelMatchModeData.MatchData curMatchData in curSlideData.labelMatchModeData.data)
            {
                foreach (LandmarkData curLandmarkData in curMatchData.correctLandmarks)
                {
                    if (FindTranslation(curLandmarkData.label, out translation))
                    {
                        curLandmarkData.label = translation;
                    }
                }
                if (FindTranslation(curMatchData.label, out translation))
                {
                    curMatchData.label = translation;
                }
            }
            //notes
            foreach (NoteData curNoteData in curSlideData.slideState.notes)
            {
                if (FindTranslation(curNoteData.text, out translation))
                {
                    curNoteData.text = translation;
                }
            }
            //callouts
            foreach (CalloutData curCalloutData in curSlideData.slideState.callouts)
            {
                if (FindTranslation(curCalloutData.text, out translation))
                {
                    curCalloutData.text = translation;
                }
            }
        }

        //write out session to Chinese folder
        string originalDir = Path.GetDirectoryName(path);
        string originalFilename = Path.GetFileNameWithoutExtension(path);
        string originalExtension = Path.GetExtension(path);
        // Example: Sessions/heart.cas becomes Sessions/Chinese/heart.cas, keeping the name and
        // extension; a file already there is overwritten by the StreamWriter below.
        string newPath = originalDir + Path.DirectorySeparatorChar + "Chinese" + Path.DirectorySeparatorChar + originalFilename + originalExtension;
        // Creates the subfolder on first use so the StreamWriter can open the new path.
        if (!Directory.Exists(Path.GetDirectoryName(newPath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(newPath));
        }
        Debug.Log(newPath);

        string serializedSession = PelteTo.Utilities.Serialize<AnatomySession>(curSession);

        using (StreamWriter sw = new StreamWriter(newPath))
        {
            sw.WriteLine(serializedSession);
        }

        // Recorded for the result list in OnGUI.
        outputTranslatedFiles.Add(newPath);
    }

    /// <summary>
    /// Tries looser and looser forms of the text, and the first form found wins. The order is: as
    /// is, trimmed, lowercased, trimmed and lowercased, double quotes removed, italic tags removed,
    /// then wrapped in quotes. Example: "  Heart " misses the exact lookup and then hits "Heart"
    /// through Trim. The lowercase forms can match because ApplDataUsingFile_v2 also stores
    /// lowercased keys.
    /// </summary>
    private bool FindTranslation(string textKey, out string translation)
    {
        //find a match
        if (translatedLookup.ContainsKey(textKey))
        {
            translation = translatedLookup[textKey];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Trim()))
        {
            translation = translatedLookup[textKey.Trim()];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.ToLower()))
        {
            translation = translatedLookup[textKey.ToLower()];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Trim().ToLower()))
        {
            translation = translatedLookup[textKey.Trim().ToLower()];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Replace("\"", string.Empty)))
        {
            translation = translatedLookup[textKey.Replace("\"", string.Empty)];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Trim().Replace("\"", string.Empty)))
        {
            translation = translatedLookup[textKey.Trim().Replace("\"", string.Empty)];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Replace("<i>", string.Empty).Replace("</i>", string.Empty)))
        {
            translation = translatedLookup[textKey.Replace("<i>", string.Empty).Replace("</i>", string.Empty)];
            return true;
        }
        else if (translatedLookup.ContainsKey(textKey.Trim().Replace("<i>", string.Empty).Replace("</i>", string.Empty)))
        {
            translation = translatedLookup[textKey.Trim().Replace("<i>", string.Empty).Replace("</i>", string.Empty)];
            return true;
        }
        else if (translatedLookup.ContainsKey("\"" + textKey + "\""))
        {
            translation = translatedLookup["\"" + textKey + "\""];
            return true;
        }
        else if (translatedLookup.ContainsKey("\"" + textKey.Trim() + "\""))
        {
            translation = translatedLookup["\"" + textKey.Trim() + "\""];
            return true;
        }
        //special case for notes with multiple lines
        else if (textKey.Trim().Contains("\n"))
        {
            translation = string.Empty;

            // A '\r' left on a piece by splitting only on '\n' is removed by the Trim-based forms
            // below.
            string[] splits = textKey.Split('\n');
            for (int i = 0; i < splits.Length; i++)
            {
                if (translatedLookup.ContainsKey(splits[i]))
                {
                    translation += (translatedLookup[splits[i]] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Trim()))
                {
                    translation += (translatedLookup[splits[i].Trim()] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].ToLower()))
                {
                    translation += (translatedLookup[splits[i].ToLower()] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Trim().ToLower()))
                {
                    translation += (translatedLookup[splits[i].Trim().ToLower()] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Replace("\"", string.Empty)))
                {
                    translation += (translatedLookup[splits[i].Replace("\"", string.Empty)] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Trim().Replace("\"", string.Empty)))
                {
                    translation += (translatedLookup[splits[i].Trim().Replace("\"", string.Empty)] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Replace("<i>", string.Empty).Replace("</i>", string.Empty)))
                {
                    translation += (translatedLookup[splits[i].Replace("<i>", string.Empty).Replace("</i>", string.Empty)] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey(splits[i].Trim().Replace("<i>", string.Empty).Replace("</i>", string.Empty)))
                {
                    translation += (translatedLookup[splits[i].Trim().Replace("<i>", string.Empty).Replace("</i>", string.Empty)] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey("\"" + splits[i] + "\""))
                {
                    translation += (translatedLookup["\"" + splits[i] + "\""] + "\n");
                    continue;
                }
                else if (translatedLookup.ContainsKey("\"" + splits[i].Trim() + "\""))
                {
                    translation += (translatedLookup["\"" + splits[i].Trim() + "\""] + "\n");
                    continue;
                }
                else
                {
                    // Unmatched lines are copied through unchanged, so the line count stays the
                    // same.
                    translation += (splits[i] + "\n");
                }
            }

            // If no line matched, the rebuilt text equals the trimmed key and this returns false;
            // an all-blank result also counts as not found.
            if (translation.Trim().Length > 0 && translation.Trim() != textKey.Trim())
            {
                // Trim drops the "\n" appended after the last piece.
                translation = translation.Trim();
                return true;
            }
                
            Debug.LogWarning("Translation key not found (split) in session named " + currentSessionName + ": " + textKey);
            return false;
        }
        else
        {
            // The key is logged with currentSessionName so missing sheet rows can be traced to
            // their file.
            Debug.LogWarning("Translation key not found in session named " + currentSessionName + ": " + textKey);
            translation = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// Writes the sheet a translator fills in and ApplDataUsingFile_v2 reads back: a header row,
    /// then one row per extracted text. The Chinese column is filled from EnglishChineseLookup when
    /// the text is known and left empty otherwise.
    /// </summary>
    private void SaveEnglishOutput(string path)
    {
        using (StreamWriter sw = new StreamWriter(path))
        {
            sw.WriteLine("English" + "\t" + "Chinese");

            foreach (string outLine in outputEnglish)
            {
                // Tabs inside the text become spaces so the tab stays the only column separator;
                // trimming plus the length check drop blank entries. Newlines are kept, so a
                // multi-line text spans several file lines, and the apply parser joins them again.
                string toWrite = outLine.Trim().Replace('\t',' ');
                if (toWrite.Length > 0)
                {
                    // Looked up by lowercased text, so "Heart" and "heart" both read the same
                    // reference entry.
                    bool foundTranslation = EnglishChineseLookup.ContainsKey(toWrite.ToLower());
                    if (foundTranslation)
                    {
                        sw.WriteLine(toWrite + "\t" + EnglishChineseLookup[toWrite.ToLower()]);
                    }
                    else
                    {
                        sw.WriteLine(toWrite + "\t");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads one entry per physical line, keeps the first row seen for each key and also stores the
    /// key wrapped in double quotes, then rewrites every loaded session.
    /// </summary>
    private void ApplyDataUsingFile(string path)
    {
        translatedLookup.Clear();

        //load translated file
        StreamReader sr = new StreamReader(File.OpenRead(path));
        while (!sr.EndOfStream)
        {
            string curLine = sr.ReadLine();
            string[] splits = curLine.Split('\t');
            if (splits.Length >= 2 && !translatedLookup.ContainsKey(splits[0]))
            {
                translatedLookup.Add(splits[0], splits[1]);
                translatedLookup.Add("\"" + splits[0] + "\"", splits[1]); 

                if (splits[0].Contains("\n"))
                {
                    translatedLookup.Add(splits[0].Replace("\n", string.Empty), splits[1]);
                    translatedLookup.Add("\"" + splits[0].Replace("\n", string.Empty) + "\"", splits[1]);
                }
            }
        }
        sr.Close();

        //translate session, write out new csSession file
        for (int i = 0; i < sessionFilesLoaded.Length; i++)
        {
            // Sets the name used in missing-key warnings before each file is translated.
            currentSessionName = Path.GetFileName(sessionFilesLoaded[i]);
            TranslateAndWriteOutSession(sessionFilesLoaded[i]);
        }
    }

    /// <summary>
    /// Rebuilds logical rows that span several file lines, strips one pair of surrounding quotes
    /// from each column and fills translatedLookup. Then it rewrites every loaded session.
    /// </summary>
    private void ApplDataUsingFile_v2(string path)
    {
        translatedLookup.Clear();

        //load translated file
        StreamReader sr = new StreamReader(File.OpenRead(path));
        // Holds a line read ahead while finishing a multi-line entry when that line turns out to
        // start the next row. It is handled before any further read, and the loop condition keeps
        // going past end of file until it is used.
        string skippedLine = string.Empty;
        while (!sr.EndOfStream || skippedLine != string.Empty)
        {
            string curLine = string.Empty;
            if (skippedLine != string.Empty)
            {
                curLine = skippedLine;
                skippedLine = string.Empty;
            }
            else
            {
                curLine = sr.ReadLine();
            }
            //if no tab, then this is missing the translation section, assume that there are new line characters and that it's the entire line (several lines)
            while (!curLine.Contains("\t") && !sr.EndOfStream)
            {
                curLine += "\n" + sr.ReadLine();
            }

            //no "0" or "2" -- standard line
            //"1" -- multi-line string key?
            //"3" -- multi-line translation
            string[] quotationSplits = curLine.Split('"');
            if (curLine.Contains("\""))
            {
                // Splitting gives one more piece than there are separators, so Length - 1 is the
                // quote count.
                int quoteCount = quotationSplits.Length - 1;
                if (quoteCount == 1 || quoteCount == 3)
                {
                    bool foundTabEntry = false;
                    // Reads on until the field closes. A line with a quote is appended and ends
                    // the entry. A line with a tab is taken as the next row and set aside in
                    // skippedLine. Any other line is appended.
                    while (!foundTabEntry && !sr.EndOfStream)
                    {
                        string multiLineStrKeyLine = sr.ReadLine();
                        if (multiLineStrKeyLine.Contains("\t"))
                        {
                            skippedLine = multiLineStrKeyLine;
                            foundTabEntry = true;
                        }
                        else if (multiLineStrKeyLine.Contains("\""))
                        {
                            curLine += "\n" + multiLineStrKeyLine;
                            foundTabEntry = true;
                        }
                        else
                        {
                            curLine += "\n" + multiLineStrKeyLine;
                        }
                    }
                }
            }
            
            // Only the first two columns are used. Rows without a tab, such as a leftover piece at
            // end of file, are ignored; the header row is stored like any other row.
            string[] splits = curLine.Split('\t');
            if (splits.Length >= 2)
            {
                splits[0] = splits[0].Trim();
                splits[1] = splits[1].Trim();

                //remove any quotations around the item
                if (splits[0].Length >= 2 && splits[0][0] == '"' && splits[0][splits[0].Length-1] == '"' )
                {
                    splits[0] = splits[0].Substring(1, splits[0].Length - 2);
                    splits[0] = splits[0].Trim();
                }

                if (splits[1].Length >= 2 && splits[1][0] == '"' && splits[1][splits[1].Length - 1] == '"')
                {
                    splits[1] = splits[1].Substring(1, splits[1].Length - 2);
                    splits[1] = splits[1].Trim();
                }

                // The first row for a key wins, and later rows with the same key are ignored.
                if (!translatedLookup.ContainsKey(splits[0]))
                {
                   translatedLookup.Add(splits[0], splits[1]);
                
                    // Also stores the lowercased key, unless it is already present or the same as
                    // the key, so FindTranslation's lowercase forms can match text that differs
                    // only in case.
                    if (!translatedLookup.ContainsKey(splits[0].ToLower()) && splits[0].ToLower() != splits[0])
                    {
                        translatedLookup.Add(splits[0].ToLower(), splits[1]);
                    }
                }
            }
        }
        sr.Close();

        //translate session, write out new csSession file
        for (int i = 0; i < sessionFilesLoaded.Length; i++)
        {
            // Each loaded session is rewritten in turn, and the file name labels its missing-key
            // warnings.
            currentSessionName = Path.GetFileName(sessionFilesLoaded[i]);
            TranslateAndWriteOutSession(sessionFilesLoaded[i]);
        }
    }
}
