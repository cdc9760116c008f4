/*
 * Scans a chosen folder and its direct subfolders for .txt and .rtf files, pulls the <kuid ...>
 * tags out of each file, and writes the distinct tags to a file of the same name in an output
 * folder next to it. A click runs Compile, which fixes the path and locks the options.
 * ProcessCompile then starts ProcessDirectory and waits on m_processing. ProcessDirectory hands
 * each folder in turn to ProcessFilesInDir and waits on m_processingFilesInDir, so only one folder
 * is parsed at a time. With the combine option on, tags are also gathered across a folder's files
 * into all_kuids_combined.txt, and all progress goes to the capped on-screen console.
 */
using System.IO;                                                    //access to directories and files
using System.Collections;                                           //enable support for Unity iterables
using System.Collections.Generic;                                   //enable support for C# iterables
using UnityEngine;

public class MainCompilerGenerateFenratoKuidListings : MonoBehaviour
{
    public bool m_debug = true;

    /// <summary>
    /// Blocks a second Compile and drives the spinner in Update; it is cleared on each way out of
    /// ProcessCompile and in Stop.
    /// </summary>
    private bool m_compiling = false;
    private int m_processCount = 0;
    private int m_lineCount = 0;
    /// <summary>
    /// The console shows at most this many lines before WriteToConsole starts over.
    /// </summary>
    private int m_lineCountMax = 16;

    public UIButton m_btnComplie;
    public UILabel m_directorySource;
    /// <summary>
    /// Copied from the label when a run starts, so editing the label during a run does not move it.
    /// </summary>
    private string m_directoryStr = null;

    public UILabel m_console;
    public UISprite m_loading;

    /// <summary>
    /// Set by ProcessCompile before the walk starts and cleared by ProcessDirectory after the root
    /// folder is done; ProcessCompile polls it to know the walk has ended.
    /// </summary>
    private bool m_processing = false;
    /// <summary>
    /// Set by ProcessFilesInDir on entry and cleared on each way out; ProcessDirectory polls it so
    /// folders are parsed one after another.
    /// </summary>
    private bool m_processingFilesInDir = false;

    private string m_installTaneDeluxeTXTOuput = string.Empty;
    /// <summary>
    /// Text buffer for one listing, reset before each file's output and before the combined output.
    /// </summary>
    private string m_exportAllTXTOuput = string.Empty;
    /// <summary>
    /// Distinct tags across the files of the folder being parsed, filled only with the combine
    /// option on; it is cleared at the start of each run and after each combined file is written.
    /// </summary>
    private List<string> m_globalKuidListing = new List<string>();


    public UIToggle m_forBuildScript;

    public UIToggle m_isCommaSeparated;
    public UIToggle m_isCombined;

    public static MainCompilerGenerateFenratoKuidListings Instance { get; set; }
    /// <summary>
    /// Keeps the first instance. A later one removes only this component, not its GameObject, and
    /// writes nothing to the console.
    /// </summary>
    private void Awake()
    {
        //singleton
        if (Instance != null)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        WriteToConsole("This application will search the current and direct child directories to find any .txt or .rtf files (so root folder and one level of sub folders). The application will find all <kuid>'s within a file then write out that files kuid listing.");
        WriteToConsole("\nAll generated files will be under the 'Output' folder for their root directory.");
        WriteToConsole("\n\"Comma Separated\"\nEnabled will list the kuids in a straight line with commas one after the other.\nDisabled will list every kuid on a separate line.");

        if (m_loading)
        {
            m_loading.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only the kept instance hooks up the compile button.
    /// </summary>
    private void Start()
    {
        //singleton
        if (Instance != this)
        {
            return;
        }

        if (m_btnComplie)
        {
            UIEventListener.Get(m_btnComplie.gameObject).onClick += OnClick;
        }
    }

    private void OnClick(GameObject a_obj)
    {
        if (a_obj == m_btnComplie.gameObject)
        {
            Compile();
        }
    }



    /// <summary>
    /// Does nothing while a run is active. The toggles are switched off for the run and back on at
    /// each end of it, because their values are read per tag and per file throughout parsing.
    /// </summary>
    private void Compile ()
    {
        if (!m_compiling)
        {
            m_directoryStr = m_directorySource.text;
            m_globalKuidListing.Clear();


            m_isCommaSeparated.enabled = false;
            m_isCombined.enabled = false;
    
            m_compiling = true;
            StartCoroutine(ProcessCompile());

        }
    }

    void Update()
    {
        if (m_compiling && m_loading)
        {
            // Turns the icon 400 degrees per second about z while a run is active, scaled by frame
            // time.
            m_loading.transform.Rotate(new Vector3(0, 0, 1), -400 * Time.deltaTime);
        }
    }

    IEnumerator ProcessCompile()
    {

        // Set before the walker starts, so the wait loop below cannot see false before the walk
        // has begun.
        m_processing = true;


        WriteToConsole("Processing ...STARTED");

        if (m_loading)
        {
            m_loading.gameObject.SetActive(true);
            m_loading.spriteName = "loading_icon";
        }
        // Directory.Exists is also false for an empty or malformed path. This exit resets the same
        // state as a normal finish.
        if (!Directory.Exists(m_directoryStr))
        {
            WriteToConsole("ERROR: Directory doesn't exist");
            m_compiling = false;
            m_isCommaSeparated.enabled = true;
            m_isCombined.enabled = true;
            WriteToConsole("Processing ...DONE");
            yield break;
        }

        StartCoroutine(ProcessDirectory(m_directoryStr));

        yield return new WaitForSeconds(1f);


        // ProcessDirectory clears m_processing only after the root folder's own files are done, so
        // this loop outlasts the whole walk.
        while (m_processing)
        {
            yield return null;
        }

        WriteToConsole("Processing ...DONE", true);

        if (m_loading)
        {
            m_loading.spriteName = "loading_complete_icon";
            m_loading.transform.rotation = Quaternion.identity;
        }

        yield return null;

        m_compiling = false;

        m_isCommaSeparated.enabled = true;
        m_isCombined.enabled = true;
    }

    /// <summary>
    /// Handles each direct child folder first and the root folder last. GetDirectories is not
    /// recursive, so folders two levels down are never read.
    /// </summary>
    IEnumerator ProcessDirectory (string a_dir)
    {
        WriteToConsole("ProcessDirectory DIR: " + a_dir);

        foreach (var dir in Directory.GetDirectories(a_dir))
        {
            // The root's own output folder, from an earlier run, holds listings, not sources.
            if (Path.GetFileName(dir) == "output")
            {
                continue;
            }
            WriteToConsole("DIR: " + dir);
            // StartCoroutine runs ProcessFilesInDir up to its first yield at once, so
            // m_processingFilesInDir is already true when polling starts, and the next folder
            // waits for this one.
            StartCoroutine(ProcessFilesInDir(dir));

            yield return new WaitForSeconds(0.05f);
            while (m_processingFilesInDir)
            {
                yield return null;
            }
        }


        yield return new WaitForSeconds(0.05f);
        while (m_processingFilesInDir)
        {
            yield return null;
        }

        StartCoroutine(ProcessFilesInDir(a_dir));
        yield return new WaitForSeconds(0.05f);
        while (m_processingFilesInDir)
        {
            yield return null;
        }

        // Only now may ProcessCompile finish.
        m_processing = false;
        yield return null;
    }

    /// <summary>
    /// Reads each matching file of one folder line by line, one line per frame, and writes that
    /// file's listing before moving on to the next file.
    /// </summary>
    IEnumerator ProcessFilesInDir (string a_dir)
    {
        m_processingFilesInDir = true;

        // A folder that cannot be listed is skipped with its message, and a file that cannot be
        // opened likewise, so m_processingFilesInDir is still cleared.
        string[] files;
        try
        {
            files = Directory.GetFiles(a_dir);
        }
        catch (System.Exception e)
        {
            WriteToConsole(e.Message);
            m_processingFilesInDir = false;
            yield break;
        }

        foreach (var file in files)
        {
            if (m_debug)
            {
                print("parsing filename: " + file);
            }

            List<string> kuidList = new List<string>();


            // The match is on the whole lowercased path, so "a.TXT" and "notes.txt.bak" both
            // qualify, and so does every file under a folder whose name contains ".txt".
            if (file.ToLower().Contains(".txt") || file.ToLower().Contains(".rtf"))
            {
                StreamReader file_stream;
                try
                {
                    file_stream = new StreamReader(file);
                }
                catch (System.Exception e)
                {
                    WriteToConsole(e.Message);
                    continue;
                }

                WriteToConsole("Started parsing " + file);
                while (!file_stream.EndOfStream)
                {
                    string fileParse = file_stream.ReadLine();
                    WriteToConsole("ReadLine: " + fileParse);

                    // Tag state is kept per line, so a tag whose ">" is not on the same line is
                    // dropped.
                    bool endOfLine = false;
                    bool parsing = false;
                    string currentKuid = string.Empty;
                    int i = 0;
                    int length = fileParse.Length;

                    // The length test skips empty lines, where fileParse[0] would be out of range.
                    while (!endOfLine && fileParse.Length > 0)
                    {
                        string c = fileParse[i].ToString().ToLower();

                        // c is lowercased, but the Substring test runs on the original text, so
                        // only a literal lowercase "<kuid" opens a tag. The length check keeps
                        // Substring in range: in "ab<ku" (length 5) at i = 2 it needs 7, so the
                        // test is skipped.
                        if (c == "<" && fileParse.Length >= i + "<kuid".Length && fileParse.Substring(i, "<kuid".Length) == "<kuid")
                        {
                            parsing = true;
                        }

                        if (parsing)
                        {
                            // Characters from the "<" up to the closing ">" are gathered in
                            // lowercase, e.g. "x <kuid:12:34> y" gives "<kuid:12:34>".
                            currentKuid += c;
                        }

                        // Only a ">" that closes a tag runs this block; a stray one outside a tag
                        // stores no empty entry, which could otherwise come last and leave the
                        // real last tag with a trailing comma.
                        if (c== ">" && parsing)
                        {
                            // A linear scan keeps each tag once per file, in first-seen order.
                            bool add = true;
                            for (int k = 0; k < kuidList.Count; k++)
                            {
                                if (currentKuid == kuidList[k])
                                {
                                    add = false;
                                    break;
                                }
                            }


                            if (add)
                            {
                                kuidList.Add(currentKuid);
                            }



                            add = true;
                            // Applies the same dedupe across all files of this folder for the
                            // combined listing.
                            if (m_isCombined.value)
                            {
                                for (int k = 0; k < m_globalKuidListing.Count; k++)
                                {
                                    if (currentKuid == m_globalKuidListing[k])
                                    {
                                        add = false;
                                        break;
                                    }
                                }


                                if (add)
                                {
                                    m_globalKuidListing.Add(currentKuid);
                                }
                            }


                            // Reset so that a second tag on the same line starts fresh.
                            parsing = false;
                            currentKuid = string.Empty;
                        }

                        i++;
                        if (i >= length)
                        {
                            endOfLine = true;
                        }

                        
                    }
                    

                    // Yielding after each line spreads a large file over many frames, so the UI
                    // keeps updating.
                    yield return null;
                }
                file_stream.Close();


                WriteToConsole("Finished parsing " + file);
                WriteToConsole("Writing kuids to new kuid listing file " + file);

                // File name after the last separator, e.g. "C:\\a\\b\\list.txt" gives "list.txt".
                int indexLastSlash = file.LastIndexOf(Path.DirectorySeparatorChar);
                string fileName = file.Substring(indexLastSlash + 1, file.Length - (indexLastSlash + 1));

                m_exportAllTXTOuput = string.Empty;

                // Comma mode joins the tags with no comma after the last one, so tags a, b, c give
                // "a,b,c". Line mode ends every tag with "\n".
                for (int k = 0; k < kuidList.Count; k++)
                {
                    if (!string.IsNullOrEmpty(kuidList[k]))
                    {
                        WriteToConsole("write kuid: " + kuidList[k]);

                        if (m_isCommaSeparated.value)
                        {
                            if (k + 1 >= kuidList.Count)
                            {
                                m_exportAllTXTOuput += kuidList[k];
                            }
                            else
                            {
                                m_exportAllTXTOuput += kuidList[k] + ",";
                            }
                            
                        }
                        else
                        {
                            m_exportAllTXTOuput += kuidList[k] + "\n";
                        }
                    }
                }

                kuidList.Clear();

                // The output folder sits beside the source files: "C:\data\a" and "C:\data\a\"
                // both give "C:\data\a\output\".
                string output_directory_path = a_dir;
                string output_dir = "\\output\\";
                if (output_directory_path[output_directory_path.Length - 1] == '\\')
                {
                    output_dir = "output\\";
                }
                output_directory_path += output_dir;

                bool exists = System.IO.Directory.Exists(output_directory_path);
                if (!exists)
                {
                    Directory.CreateDirectory(output_directory_path);
                }

                

                // Creates or overwrites the file, so a rerun replaces earlier listings; for
                // "C:\data\a\list.txt" it writes "C:\data\a\output\list.txt".
                StreamWriter writer = new StreamWriter(output_directory_path + fileName);
                writer.Write(m_exportAllTXTOuput);

                WriteToConsole("Write to location: " + output_directory_path + fileName);

                yield return new WaitForSeconds(0.05f);
                writer.Close();

                WriteToConsole("Finished parsing " + file);
            }

        }

  
        // Runs at the end of each folder, even one with no matching files, so each folder gets its
        // own combined file. The global list is cleared afterwards, so the file holds only that
        // folder's tags.
        if (m_isCombined.value)
        {
            string fileName_combined = "all_kuids_combined.txt";

            WriteToConsole("Writing all kuids to file " + fileName_combined);

            m_exportAllTXTOuput = string.Empty;
            for (int k = 0; k < m_globalKuidListing.Count; k++)
            {
                if (!string.IsNullOrEmpty(m_globalKuidListing[k]))
                {
                    WriteToConsole("write kuid: " + m_globalKuidListing[k]);

                    if (m_isCommaSeparated.value)
                    {
                        if (k + 1 >= m_globalKuidListing.Count)
                        {
                            m_exportAllTXTOuput += m_globalKuidListing[k];
                        }
                        else
                        {
                            m_exportAllTXTOuput += m_globalKuidListing[k] + ",";
                        }

                    }
                    else
                    {
                        m_exportAllTXTOuput += m_globalKuidListing[k] + "\n";
                    }
                }
            }

            m_globalKuidListing.Clear();

            string output_directory_path = a_dir;
            string output_dir = "\\output\\";
            if (output_directory_path[output_directory_path.Length - 1] == '\\')
            {
                output_dir = "output\\";
            }
            output_directory_path += output_dir;

            bool exists = System.IO.Directory.Exists(output_directory_path);
            if (!exists)
            {
                Directory.CreateDirectory(output_directory_path);
            }



            StreamWriter writer_combined = new StreamWriter(output_directory_path + fileName_combined);
            writer_combined.Write(m_exportAllTXTOuput);

            WriteToConsole("Write to location: " + output_directory_path + fileName_combined);

            yield return new WaitForSeconds(0.05f);
            writer_combined.Close();

            WriteToConsole("Finished writing all kuids to file " + fileName_combined);
        }



        // Releases ProcessDirectory's wait on this folder.
        m_processingFilesInDir = false;




    }

    /// <summary>
    /// Main Functions
    /// </summary>

    void Stop()
    {
        base.StopAllCoroutines();
        // The stopped run never clears its flag or unlocks the toggles, so that is done here.
        m_compiling = false;
        m_isCommaSeparated.enabled = true;
        m_isCombined.enabled = true;
        WriteToConsole("Processing ...STOPPED");
    }

    void Quit()
    {
        Application.Quit();
    }

    // Ingame Console Log
    void WriteToConsole(string a_str, bool a_clear = false)
    {
        a_str += "\n";
        // Once m_lineCountMax lines are shown, the next call replaces the text. After 16 writes
        // m_lineCount is 16; the 17th clears, sets it to 0, and the increment below leaves 1.
        if (m_lineCount >= m_lineCountMax)
        {
            a_clear = true;
        }

        if (a_clear)
        {
            m_console.text = a_str;
            m_lineCount = 0;
        }
        else
        {
            if (m_lineCount == 0)
            {
                m_console.text = a_str;
            }
            else
            {
                m_console.text += a_str;
            }
        }

        m_lineCount++;

        // Mirrors each console line to the Unity log while debugging.
        if (m_debug)
            print(a_str);
    }
}
