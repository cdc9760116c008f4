/*
 * Builds a KUID listing from one folder tree, minus every KUID found in a second (cull) tree, and
 * writes the result to KUID_Listing.txt in the first folder. ProcessCompile runs three stages in
 * order and waits for each one through the shared m_processCount. First ProcessDirectoryCull fills
 * m_kuidsCull, then ProcessDirectory fills m_kuidsOriginal, and finally ProcessKuids copies the
 * KUIDs that are not in the cull list into the output text m_kuids. Both walkers read .txt and
 * .rtf files only in subfolders, start one coroutine per subfolder, and extract tags one character
 * per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MainCompilerKUIDsFromTwoLists : MonoBehaviour
{
    private bool m_compiling = false;
    private int m_processCount = 0;
    private int m_lineCount = 0;

    public UIButton m_btnComplie;
    public UILabel m_directory;
    public UILabel m_directoryCull;
    public UILabel m_console;
    public UISprite m_loading;

    /// <summary>
    /// Running counts used only in log messages: KUIDs found in the original tree, KUIDs written to
    /// the output, and KUIDs found in the cull tree. ProcessCompile resets all three on each run.
    /// </summary>
    private int m_kuidIndexOriginal = 0;
    private int m_kuidIndex = 0;
    private int m_kuidIndexCull = 0;

    public UIToggle m_forBuildScript;
    public bool m_debug = true;
    private int m_lineCountMax = 16;
    /// <summary>
    /// Holds the raw finds from the original tree. ProcessKuids removes culled entries, so after a
    /// run the list holds only what was written.
    /// </summary>
    private List<string> m_kuidsOriginal = new List<string>();
    private string m_kuids = string.Empty;

    /// <summary>
    /// Matched by exact string against each original entry. A KUID found twice is stored twice.
    /// </summary>
    private List<string> m_kuidsCull = new List<string>();

    public static MainCompilerKUIDsFromTwoLists Instance { get; set; }		

    void Awake () 
    {
        // Only the first instance registers. A later copy removes just this component, and its
        // Start returns early.
        if (Instance != null) 
        {
            Destroy(this);
            return;
        }
        Instance = this;

        WriteToConsole("This application will search all text files under both directorys and strip out all the KUIDs it can find for each (excludes root directories). A kuid starts with '<kuid' and ends with '>' ");
        WriteToConsole("All subfolders that contain a .txt or .rtf file will be searched. The \"List of KUIDs\" directory will be scanned and all kuids found. The \"List of KUIDs to cull\" directory will be scanned and all kuids found. Once all kuids from each location are found, the \"List of KUIDs to cull\" will be removed from the \"List of KUIDs\".");
        WriteToConsole("Output file will be 'KUID_Listing.txt'. This output file will be generated in the root of the directory of the \"List of KUIDs\" folder.");
        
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
        // A click during a run is ignored until ProcessCompile clears m_compiling.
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
            m_loading.transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), -400.0f * Time.deltaTime);
        }
    }

    IEnumerator ProcessCompile()
    {        
        WriteToConsole("Processing Cull Directory ...STARTED");
        if (m_loading)
        {
            m_loading.gameObject.SetActive(true);
            m_loading.spriteName = "loading_icon";
        }

        // Each run lists, culls and counts only what it finds itself.
        m_kuidsCull.Clear();
        m_kuidsOriginal.Clear();
        m_kuids = string.Empty;
        m_kuidIndexCull = 0;
        m_kuidIndexOriginal = 0;
        m_kuidIndex = 0;

        // The cull tree is read first so that its list is complete before any original entry is
        // compared. If the cull folder is missing, the run ends before the original folder is
        // checked.
        if (!Directory.Exists(m_directoryCull.text))
        {
            WriteToConsole("Directory doesn't exist");
            m_compiling = false;
            WriteToConsole("Processing Cull Directory ...DONE");
            yield break;
        }
        // The walker runs up to its first yield inside StartCoroutine, so m_processCount is above
        // zero before the poll starts. The poll ends only when every walker it spawned has
        // finished.
        StartCoroutine(ProcessDirectoryCull(m_directoryCull.text));
        yield return new WaitForSeconds(1.0f);
        while (m_processCount > 0) { yield return null; }
        WriteToConsole("Processing Cull Directory ...DONE", true);

        WriteToConsole("Processing Original List ...STARTED");

        if (!Directory.Exists(m_directory.text))
        {
            WriteToConsole("Directory doesn't exist");
            m_compiling = false;
            WriteToConsole("Processing Original List ...DONE");
            yield break;
        }
        // Starting the second walk only after the first poll means m_processCount counts just this
        // tree's walkers.
        StartCoroutine(ProcessDirectory(m_directory.text));
        yield return new WaitForSeconds(1.0f);
        while (m_processCount > 0) { yield return null; }
        WriteToConsole("Processing Original List ...DONE");

        WriteToConsole("Processing Final KUID Listing ...STARTED", true);
        // ProcessKuids has no yield inside its loop, so the whole comparison finishes within
        // StartCoroutine. The wait and poll after it then find nothing left to do.
        StartCoroutine(ProcessKuids());
        yield return new WaitForSeconds(1.0f);
        while (m_processCount > 0) { yield return null; }
        WriteToConsole("Processing Final KUID Listing ...DONE", true);

        WriteToConsole("About to write output ... ", true);
        yield return new WaitForSeconds(0.5f); 
        // Writes into the original folder's root and overwrites any earlier listing. The walk of
        // that same folder never opens root files, so it does not read this listing back.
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

    IEnumerator ProcessDirectoryCull(string a_dir)
    {
        m_processCount++;

        // Files lying directly in the cull root are skipped. The subfolders of each dir are
        // handled by the child walker started below.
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

                // The test looks anywhere in the lowercased full path, so a folder named x.txt
                // lets all of its files through.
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
                            // Stripping whitespace here and lowercasing below makes '<KUID: 1:2>'
                            // and '<kuid:1:2>' equal when they are compared later.
                            line = line.Replace(" ", string.Empty);
                            line = line.Replace("\t", string.Empty);

                            bool findKuid = true;
                            bool storeChar = false;
                            string kuid = string.Empty;

                            // Reads one character per frame and keeps every '<' to '>' span on the
                            // line in one string. So '<kuid:1:2> <x>' gives '<kuid:1:2><x>', which
                            // can only cull an identical combined entry.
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
                                // Any non-empty extraction is stored, as long as the line contains
                                // '<kuid' somewhere.
                                m_kuidsCull.Add(kuid);
                                WriteToConsole("Found KUID in cull List " + m_kuidIndexCull + ": " + kuid);
                                m_kuidIndexCull++;
                            }
                        }

                        yield return null;
                    }   
                    sr.Close();
                }
            }
            // The child reads the subfolders of dir, so each folder below the root is read once.
            StartCoroutine(ProcessDirectoryCull(dir));
        }
        m_processCount--;
        yield return null;
    }

    IEnumerator ProcessDirectory(string a_dir)
    {
        m_processCount++;

        // Mirrors ProcessDirectoryCull step for step. Only the target list and the log text
        // differ, so any change to the parsing must be made in both.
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
                            line = line.Replace(" ", string.Empty);
                            line = line.Replace("\t", string.Empty);

                            bool findKuid = true;
                            bool storeChar = false;
                            string kuid = string.Empty;

                            // Same per-frame scan as in the cull walk, so both sides of the
                            // comparison are normalized the same way.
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
                                m_kuidsOriginal.Add(kuid);
                                WriteToConsole("Found KUID in original list " + m_kuidIndexOriginal + ": " + kuid);
                                m_kuidIndexOriginal++;
                            }
                        }

                        yield return null;
                    }   
                    sr.Close();
                }
            }
            // Child walkers count themselves in before this walker counts itself out, which keeps
            // the poll in ProcessCompile waiting.
            StartCoroutine(ProcessDirectory(dir));
        }
        m_processCount--;
        yield return null;
    }

    IEnumerator ProcessKuids()
    {
        m_processCount++;        
        // Walking from the end means RemoveAt(a) shifts only entries already visited. The output
        // therefore lists KUIDs in reverse order of discovery: finds A, B, C with B culled give C,
        // then A.
        for(int a=m_kuidsOriginal.Count-1; a>=0; a--)
        {
            bool isCull = false;            
            // Every cull entry is checked, even after a match, so the work is the number of
            // original entries times the number of cull entries, all inside one frame.
            for(int b=0; b<m_kuidsCull.Count; b++)
            {
                if (m_kuidsOriginal[a] == m_kuidsCull[b])
                {
                    isCull = true;
                }
            }

            // A culled KUID is dropped from m_kuidsOriginal as well as left out of the output. An
            // original found twice and not culled is written twice.
            if (isCull)
            {
                WriteToConsole("CULL KUID: " + m_kuidsOriginal[a]);
                m_kuidsOriginal.RemoveAt(a);
            }
            else 
            {
                // With the toggle on, each KUID is quoted and followed by a space, all on one
                // line. Otherwise each gets its own line.
                if (m_forBuildScript.value)
                {
                    m_kuids += "\"" + m_kuidsOriginal[a] + "\" ";
                }
                else 
                {
                    m_kuids += m_kuidsOriginal[a] + "\n";
                }
                WriteToConsole("Add KUID to output " + m_kuidIndex + ": " + m_kuidsOriginal[a]);
                m_kuidIndex++;
            }
        }
        // The count returns to zero before the only yield, so this stage never holds up the poll.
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
