/*
 * Collects the KUID tags from the text files below a chosen folder and writes them all to
 * KUID_Listing.txt in that folder. A button click starts ProcessCompile, which launches
 * ProcessDirectory on the root. Each walker reads the .txt and .rtf files of its subfolders and
 * starts one more walker per subfolder, so the work is spread over many coroutines that advance
 * frame by frame. The walkers share m_processCount, and ProcessCompile waits for it to return to
 * zero before it writes m_kuids, the text they all append to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MainCompilerKUIDsFromCMOutput : MonoBehaviour
{
    private bool m_compiling = false;
    private int m_processCount = 0;
    private int m_lineCount = 0;

    public UIButton m_btnComplie;
    public UILabel m_directory;
    public UILabel m_console;
    public UISprite m_loading;

    private int m_kuidIndex = 0;

    public UIToggle m_forBuildScript;
    public bool m_debug = true;
    private int m_lineCountMax = 16;
    private string m_kuids = string.Empty;

    public static MainCompilerKUIDsFromCMOutput Instance { get; set; }		

    void Awake () 
    {
        // Only the first instance registers. A later copy removes just this component, not its
        // GameObject, and its Start returns early because Instance is not that copy.
        if (Instance != null) 
        {
            Destroy(this);
            return;
        }
        Instance = this;

        WriteToConsole("This application will search all text files under all sub directorys and strip out all the KUIDs it can find. A kuid starts with '<kuid' and ends with '>' ");
        WriteToConsole("Enter a path in the 'Directory' text box then hit 'Process' and all folders and subfolders that contain a .txt or .rtf file will be searched and be appended to the main output file.");
        WriteToConsole("Output file will be 'KUID_Listing.txt'. This output file will be generated in the root of the directory that is being searched.");
        
        if (m_loading)
        {
            m_loading.gameObject.SetActive(false);
        }
    }
    
	void Start () 
    {
        if (Instance != this) return;
        if (m_btnComplie) { UIEventListener.Get(m_btnComplie.gameObject).onClick += OnClick; }
	}

    void OnClick(GameObject a_obj)
    {
        if (a_obj == m_btnComplie.gameObject)
        {
            Compile();
        }
    }

    void Compile()
    {        
        // A click during a run is ignored, because m_compiling is cleared only at the end of
        // ProcessCompile or on its early exit.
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
            // Spins the sprite clockwise at 400 degrees per second, whatever the frame rate.
            m_loading.transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), -400.0f * Time.deltaTime);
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

        // Each run lists and counts only what it finds itself.
        m_kuids = string.Empty;
        m_kuidIndex = 0;

        if (!Directory.Exists(m_directory.text))
        {
            WriteToConsole("Directory doesn't exist");
            m_compiling = false;
            WriteToConsole("Processing ...DONE");
            yield break;
        }

        // Unity runs the walker up to its first yield before StartCoroutine returns, so
        // m_processCount is already above zero when the poll below begins.
        StartCoroutine(ProcessDirectory(m_directory.text));

        yield return new WaitForSeconds(1.0f);
        // Each walker starts its child walkers before it decrements, so the count reaches zero
        // only after every folder in the tree has been read.
        while (m_processCount > 0) { yield return null; }

        WriteToConsole("About to write output ... ", true);

        yield return new WaitForSeconds(0.5f); 
        // An existing listing is overwritten. The walk opens files only inside subfolders, so this
        // root file is not read back on a later run.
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

        // Only subfolders are opened here. Files lying directly in a_dir were read by the parent
        // walker, and files in the root folder are never read.
        foreach (string dir in Directory.GetDirectories(a_dir))
        {
            WriteToConsole("DIR: " + dir);
            // A folder that cannot be listed is skipped with its message, walk and all, and a file
            // that cannot be opened likewise, so m_processCount still drops.
            string[] filenames;
            try { filenames = Directory.GetFiles(dir); }
            catch (System.Exception e) { WriteToConsole(e.Message); continue; }
            foreach (string filename in filenames)
            {

                if (m_debug) { print ("parsing filename: " + filename); }

                // The test looks anywhere in the lowercased full path, so notes.txt.bak, or any
                // file inside a folder named x.rtf, also passes.
                if (filename.ToLower().Contains(".txt") || filename.ToLower().Contains(".rtf"))
                {
                    StreamReader sr;
                    try { sr = new StreamReader(filename); }
                    catch (System.Exception e) { WriteToConsole(e.Message); continue; }
                    while(!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        if (m_debug) { print ("line: " + line); }
                
                        if (line.ToLower().Contains("<kuid"))
                        {
                            // Spaces and tabs are dropped and the tag is lowercased, so '<KUID:
                            // 123 : 4>' is kept as '<kuid:123:4>'.
                            line = line.Replace(" ", string.Empty);
                            line = line.Replace("\t", string.Empty);

                            bool findKuid = true;
                            bool storeChar = false;
                            string kuid = string.Empty;

                            // Reads one character per frame and keeps everything from each '<'
                            // through its '>'. Every bracketed span on the line goes into one
                            // string, so '<kuid:1:2> and <x>' gives '<kuid:1:2><x>'. A '<' with no
                            // closing '>' keeps collecting to the end of the line.
                            while(findKuid)
                            {
                                if (line.Length > 0)
                                {                                        
                                    if (line[0].ToString().ToLower().Contains("<"))
                                    {                                            
                                        storeChar = true;
                                    }
                                    if (storeChar)
                                    {
                                        kuid += line[0].ToString().ToLower();
                                        if (m_debug) { print ("kuid: " + kuid); }
                                    }
                                    if (line[0].ToString().ToLower().Contains(">"))
                                    {
                                        storeChar = false;                                            
                                    }
                                    line = line.Substring(1, line.Length-1);     
                                }    
                                else
                                {
                                    findKuid = false;
                                }

                                yield return null;
                            }      

                            if (kuid != string.Empty)
                            {
                                // With the toggle on, each KUID is quoted and followed by a space,
                                // all on one line. Otherwise each KUID gets its own line. Repeats
                                // are listed again each time.
                                if (m_forBuildScript.value)
                                {
                                    m_kuids += "\"" + kuid + "\" ";
                                }
                                else 
                                {
                                    m_kuids += kuid + "\n";
                                }
                                WriteToConsole("Found KUID " + m_kuidIndex + ": " + kuid);
                                m_kuidIndex++;
                            }
                        }

                        yield return null;
                    }   
                    sr.Close();
                }
            }
            // The child walker reads the subfolders of dir, so each folder below the root is read
            // once.
            StartCoroutine(ProcessDirectory(dir));
        }
        m_processCount--;
        yield return null;
    }

    void Stop()
    {
        StopAllCoroutines();
        // The stopped walkers never drop the count, so both are reset for the next run.
        m_processCount = 0;
        m_compiling = false;
        WriteToConsole("Processing ...STOPPED");
    }

    void Quit()
    {
        Application.Quit();
    }    

    void WriteToConsole(string a_str, bool a_clear = false)
    {
        a_str += "\n";
        // Once 16 lines are shown, the next message wipes the label and the count starts again at
        // one. Passing a_clear forces that wipe early.
        if (m_lineCount >= m_lineCountMax) { a_clear = true; }
        if (a_clear) { m_console.text = a_str; m_lineCount = 0; }
        else if (m_lineCount == 0) { m_console.text = a_str; }
        else { m_console.text += a_str; }
        m_lineCount++;

        if (m_debug) { print (a_str); }
    }
}
