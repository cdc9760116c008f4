/*
 * Walks every folder below a chosen root, reads each file whose path contains config.txt, and
 * gathers the values of its "kuid <kuid...>" lines into one KUID_Listing.txt at the root.
 * ProcessCompile starts one ProcessDirectory, which reads the files of each child folder and then
 * starts a new ProcessDirectory for that child, so several walkers run side by side.
 * m_processCount counts the live walkers, and ProcessCompile waits for it to reach zero before
 * writing m_kuids out. Files lying directly in the root are not read.
 */
using System.Collections;
using System.IO;

using UnityEngine;
public class MainCompilerKUIDs : MonoBehaviour
{
    public bool m_debug = true;

    /// <summary>
    /// Blocks a second Compile and drives the spinner in Update.
    /// </summary>
    private bool m_compiling = false;
    /// <summary>
    /// Walkers still running: each ProcessDirectory adds one on entry and removes one on exit.
    /// </summary>
    private int m_processCount = 0;

    private int m_lineCount = 0;
    private int m_lineCountMax = 16;

    public UIButton m_btnComplie;
    public UILabel m_directory;
    public UILabel m_console;
    public UISprite m_loading;

    /// <summary>
    /// Found values, one per line, in the order the walkers read them.
    /// </summary>
    private string m_kuids = string.Empty;

    public static MainCompilerKUIDs Instance { get; set; }
    private void Awake()
    {
        //singleton
        if (Instance != null)
        {
            // A later instance removes only this component and writes nothing to the console.
            Destroy(this);
            return;
        }
        Instance = this;


        WriteToConsole("This application will search all config.txt files under the sub directorys and strip out all the KUIDs it can find that have a KUID (key) and KUID Value (Pair).");
        WriteToConsole("Enter a path in the 'Directory' text box then hit 'Process' and all folders and subfolders that contain a config.txt file will be searched and be appended to the main output file.");
        WriteToConsole("Output file will be 'KUID_Listing.txt'. This output file will be generated in the root of the directory that is being searched.");

        if (m_loading)
        {
            m_loading.gameObject.SetActive(false);
        }
    }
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

    private void Compile ()
    {
        if (!m_compiling)
        {
            m_compiling = true;
            StartCoroutine(ProcessCompile());
        }
    }

    void Update()
    {
        if (m_compiling && m_loading)
        {
            m_loading.transform.Rotate(new Vector3(0, 0, 1), -400 * Time.deltaTime);
        }
    }

    IEnumerator ProcessCompile()
    {

        WriteToConsole("Processing ...STARTED");

        if (m_loading)
        {
            m_loading.gameObject.SetActive(true);
            m_loading.spriteName = "loading_icon";
        }

        // Each run lists only what it finds itself.
        m_kuids = string.Empty;

        // The path is read from the label here and read again when walking and writing, so each
        // step uses whatever the label holds at that moment.
        if (!Directory.Exists(m_directory.text))
        {
            WriteToConsole("Directory doesn't exist");
            m_compiling = false;
            WriteToConsole("Processing ...DONE");
            yield break;
        }



        StartCoroutine(ProcessDirectory(m_directory.text));

        yield return new WaitForSeconds(1f);

   



        // A child walker is started before its parent decrements, and StartCoroutine runs it to
        // its first yield at once. Its increment therefore lands first, so the count cannot reach
        // zero while folders remain.
        while (m_processCount > 0)
        {
            yield return null;
        }


        WriteToConsole("About to write output ... ", true);
        yield return new WaitForSeconds(0.5f);


        // Created or overwritten at the root on each run; .NET on Windows accepts "/" as a
        // separator as well.
        StreamWriter sw = new StreamWriter(m_directory.text + "/KUID_Listing.txt");

        sw.WriteLine(m_kuids);
        
        yield return new WaitForSeconds(0.01f);

        sw.Close();



        WriteToConsole("Processing ...DONE", true);
        if (m_loading)
        {
            m_loading.spriteName = "loading_complete_icon";
            m_loading.transform.rotation = Quaternion.identity;
        }

        yield return null;

        m_compiling = false;
        
    }

    IEnumerator ProcessDirectory(string a_dir)
    {
        m_processCount++;


        // Only child folders are listed here. Their files are read, then each child is walked by
        // its own coroutine, which does the same one level further down.
        foreach (var dir in Directory.GetDirectories(a_dir))
        {
            WriteToConsole("DIR: " + dir);

            // A folder that cannot be listed is skipped with its message, walk and all, and a
            // file that cannot be opened likewise, so m_processCount still drops.
            string[] files;
            try
            {
                files = Directory.GetFiles(dir);
            }
            catch (System.Exception e)
            {
                WriteToConsole(e.Message);
                continue;
            }

            foreach (var file in files)
            {
                if (m_debug)
                {
                    print("parsing filename: " + file);
                }
                
                // Matches any file whose full path contains "config.txt" in any case, e.g.
                // "Config.TXT" or "myconfig.txt".
                if (file.ToLower().Contains("config.txt"))
                {
                    StreamReader reader;
                    try
                    {
                        reader = new StreamReader(file);
                    }
                    catch (System.Exception e)
                    {
                        WriteToConsole(e.Message);
                        continue;
                    }

                    int kuidCount = 0;
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        if (m_debug)
                        {
                            print("line: " + line);
                        }
                        // A cheap filter before stripping. The key test below is case-insensitive,
                        // but the value that is kept keeps its case.
                        if (line.ToLower().Contains("kuid"))
                        {
                            // Removes all whitespace, so "kuid  <kuid:12:34>" becomes
                            // "kuid<kuid:12:34>"; spaces inside the value are removed too.
                            line = line.Replace(" ", string.Empty);
                            line = line.Replace("\t", string.Empty);

                            if (line.ToLower().StartsWith("kuid<kuid"))
                            {
                                // The line begins with "kuid", so dropping the first four
                                // characters gives "<kuid:12:34>"; duplicates are kept.
                                string kuid = line.Substring("kuid".Length, line.Length - "kuid".Length);

                                m_kuids += kuid + "\n";
                                WriteToConsole("Found KUID " + kuidCount + " = " + kuid);

                                kuidCount++;
                            }
                        }

                        // Yields after each line, so one line is read per frame.
                        yield return null;
                    }
                    reader.Close();
                }
            }

            // The child walk is not awaited, so it reads alongside the next sibling, and entries
            // from different folders can interleave in m_kuids.
            StartCoroutine(ProcessDirectory(dir));
        }


        m_processCount--;
        yield return null;
    }

    /// <summary>
    /// Main Functions
    /// </summary>

    void Stop()
    {
        base.StopAllCoroutines();
        // The stopped walkers never drop the count, so both are reset for the next run.
        m_processCount = 0;
        m_compiling = false;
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
        // Same console cap: after 16 lines, the next write replaces the text.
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

        if (m_debug)
            print(a_str);
    }
}
