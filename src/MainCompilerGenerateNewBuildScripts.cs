/*
 * Reads .txt and .rtf scripts from the child folders of a folder entered in the UI, writes a new
 * export script for each into an output folder, and then writes two list files. A button click
 * runs Compile, which trims the entered paths, builds the output path and starts ProcessCompile.
 * That coroutine starts ProcessDirectory, which walks each child folder's scripts and, at its end,
 * starts ProcessDirectoryContent to write the list files and clear m_processing. ProcessCompile
 * polls m_processing each frame to learn when this chain has finished. Meanwhile m_compiling
 * blocks a second run and drives the spinner in Update, and WriteToConsole shows progress on a
 * label.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only the first instance registers as Instance and hooks the button; any later one removes itself
/// in Awake.
/// </summary>
public class MainCompilerGenerateNewBuildScripts : MonoBehaviour 
{
	// === FIELDS ===

	public static MainCompilerGenerateNewBuildScripts Instance { get; set; }		// singleton

	/// <summary>
	/// True from a click until ProcessCompile ends or stops on a missing folder; while it is set,
	/// clicks are ignored and the spinner turns.
	/// </summary>
	private bool m_compiling;
	private int m_processCount;
	private int m_lineCount;

	public UIButton m_btnComplie;
	public UILabel m_directorySource;
	private string m_directoryStr;
	public UILabel m_directoryContent;
	private string m_directoryContentStr;
	public UILabel m_console;
	public UISprite m_loading;

	/// <summary>
	/// Set by ProcessCompile and cleared at the end of ProcessDirectoryContent; ProcessCompile
	/// waits on it to know the whole chain is done.
	/// </summary>
	private bool m_processing;

	public UIToggle m_forBuildScript;

	public bool m_debug = true;
	/// <summary>
	/// Messages kept before the label is replaced; with 16, the 17th message starts a fresh label.
	/// </summary>
	private int m_lineCountMax = 16;

	/// <summary>
	/// After Compile this always ends in a backslash, so file names are appended to it directly.
	/// </summary>
	private string m_outputDir = string.Empty;
	/// <summary>
	/// Gets one install line for each folder two levels below the content folder and is written as
	/// install-tane-deluxe.txt.
	/// </summary>
	private string m_installTaneDeluxeTXTOuput = string.Empty;
	/// <summary>
	/// Gets one "async @" line per generated script and is written as export-all.txt.
	/// </summary>
	private string m_exportAllTXTOuput = string.Empty;

	// MONOBEHAVIOUR METHODS

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
		// A second component destroys itself here, and its Start then returns early because
		// Instance is not it.
		if (Instance != null)
		{
			GameObject.Destroy(this);
			return;
		}

		Instance = this;


		WriteToConsole("This application will search a directory and it's children to find any .txt files and recreate new build scripts for each of the files it finds.");
		WriteToConsole("Output files will be under the 'Output' folder.");

		if (m_loading)
		{
			m_loading.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	private void Start()
	{
		// don't do events unless we are the only instance
		if (Instance != this)
		{
			return;
		}


		if (m_btnComplie)
		{
			UIEventListener.Get(m_btnComplie.gameObject).onClick += this.OnClick;
		}
	}

	private void OnClick(GameObject a_obj)
	{
		if (a_obj == m_btnComplie.gameObject)
		{
			Compile();
		}
	}

	private void Compile()
	{
		if (m_compiling == false)
		{
			// Both label texts are read fresh on each run.
			m_directoryStr = m_directorySource.text;
			// Counts backslashes, e.g. "C:\a\b\" gives 3; with more than one, a trailing backslash is
			// dropped, so "C:\a\b\" becomes "C:\a\b" and "C:\a\b" stays as it is.
			int directoryStrCount = m_directoryStr.Split('\\').Length - 1;
			if(directoryStrCount > 1 && m_directoryStr.EndsWith("\\"))
			{
				int dirLastIndex = m_directoryStr.LastIndexOf("\\");
				m_directoryStr = m_directoryStr.Substring(0, dirLastIndex );
			}

			m_directoryContentStr = m_directoryContent.text;
			int directoryContentStrCount = m_directoryContentStr.Split('\\').Length - 1;
			if(directoryContentStrCount > 1 && m_directoryContentStr.EndsWith("\\"))
			{
				int dirLastIndex = m_directoryContentStr.LastIndexOf("\\");
				m_directoryContentStr = m_directoryContentStr.Substring(0, dirLastIndex );
			}

			// Built from the untrimmed text, so "C:\a\b" and "C:\a\b\" both give "C:\a\b\output\".
			m_outputDir = m_directorySource.text;

			string outputStr = "\\output\\";
			if(m_outputDir.EndsWith("\\"))
			{
				outputStr = "output\\";
			}
			m_outputDir += outputStr;

			// The folder is created only when the source exists; a missing source makes
			// ProcessCompile stop before anything is written.
			if(Directory.Exists(m_directoryStr) && !Directory.Exists(m_outputDir))
			{
				Directory.CreateDirectory(m_outputDir);
			}

			m_compiling = true;
			StartCoroutine(ProcessCompile());
		}
	}

	private void Update()
	{
		if (m_compiling && m_loading)
		{
			// Turns at -400 degrees per second about Z, scaled by frame time so the speed is the
			// same at any frame rate.
			m_loading.transform.Rotate (new Vector3(0.0f, 0.0f, 1.0f),  -400 * Time.deltaTime);
		}
	}

	private IEnumerator ProcessCompile()
	{
		m_processing = true;
		m_exportAllTXTOuput = string.Empty;
		m_installTaneDeluxeTXTOuput = string.Empty;
		WriteToConsole("Processing ...STARTED");

		if (m_loading)
		{
			m_loading.gameObject.SetActive(true);
			m_loading.spriteName = "loading_icon";
		}

		// Both the script folder and the content folder must exist; otherwise the run ends before
		// any file is written.
		if(!System.IO.Directory.Exists(m_directoryStr) || !System.IO.Directory.Exists(m_directoryContentStr))
		{
			WriteToConsole("ERROR: Directory doesn't exist");

			m_compiling = false;
			WriteToConsole("Processing ...DONE");
			yield break;
		}

		// Started rather than yielded on, so its end is seen only through m_processing.
		StartCoroutine (ProcessDirectory (m_directoryStr));

		yield return new WaitForSeconds(1.0f);

		while (m_processing == true) 
		{
			yield return null;
		}


		// Passing true replaces the console text, so the DONE line starts a fresh label.
		WriteToConsole("Processing ...DONE", true);

		if (m_loading)
		{
			m_loading.spriteName = "loading_complete_icon";
			m_loading.transform.rotation = Quaternion.identity;
		}

		yield return null;

		m_compiling = false;
	}

	private IEnumerator ProcessDirectory (string a_dir)
	{
		// Only direct child folders are scanned; files lying in a_dir itself and folders deeper
		// down are not read.
		foreach (string dir in System.IO.Directory.GetDirectories(a_dir))
		{
			// The output folder is made below a_dir before the walk; its scripts are not read back.
			if (Path.GetFileName(dir) == "output")
				continue;
			WriteToConsole("DIR: " + dir);
			foreach (string filename in System.IO.Directory.GetFiles(dir))
			{

				if (m_debug)
					print("parsing filename: " + filename);

				string output = string.Empty;

				// The test is a substring match on the lowercased full path, so ".TXT" matches and
				// so does any path containing ".txt" elsewhere.
				if (filename.ToLower().Contains (".txt") || filename.ToLower().Contains (".rtf"))
				{
					// =============
					// READ .TXT FILE PROCESS LINE BY LINE
					// =============

					int lastIndex = filename.LastIndexOf(Path.DirectorySeparatorChar);
					// Keeps the text after the last separator and then cuts at the last dot, e.g.
					// "dir\build.txt" gives "build".
					string filenameRef = filename.Substring (lastIndex+1, filename.Length - (lastIndex+1));
					lastIndex = filenameRef.LastIndexOf (".");
					filenameRef = filenameRef.Substring (0, lastIndex);

					// For example, "build" becomes "export-dlc-build.txt".
					string newFilename = "export-dlc-" + filenameRef + ".txt";

					string DLCID = string.Empty;

					// First pass only finds the id; if several lines match, the last one wins and
					// it is empty when none match.
					// A script that cannot be opened is skipped with its message, so m_processing is
					// still cleared.
					StreamReader sr;
					try { sr = new StreamReader(filename); }
					catch (Exception e) { WriteToConsole(e.Message); continue; }
					while (sr.EndOfStream == false)
					{
						string line = sr.ReadLine();

						if(line.ToLower().Contains ("export-package"))
						{
							// Drops the first two space-separated words and keeps the third; e.g.
							// "a export-package ID rest" and "a export-package ID" give "ID".
							line = line.Substring(line.IndexOf (" ")+1, line.Length - (line.IndexOf (" ")+1));
							line = line.Substring(line.IndexOf (" ")+1, line.Length - (line.IndexOf (" ")+1));
							if (line.IndexOf (" ") >= 0)
								line = line.Substring(0, line.IndexOf (" "));

							DLCID = line;
						}

						// Yielding after each line spreads the reading over frames, so the label
						// and spinner keep updating.
						yield return null;
					}
					sr.Close();


					print ("DLCID: " + DLCID);

					// A second pass reopens the file to build the script now that DLCID is known
					// for the header's localdelete line.
					sr = new StreamReader(filename);

					WriteToConsole("Started parsing " + filename);

					output = "rem @C:\\src\\brirotec\\trainz\\candidate\\ts15\\cwb-scripts\\" + newFilename;
					output += "\n\n";
					output += "time \"Export: " + filenameRef + "\"";
					output += "\n\n";
					output += "localdelete \"$(dir:packages)/"+DLCID+"\"";
					output += "\n\n\n";


					while (sr.EndOfStream == false)
					{
						string line = sr.ReadLine();

						if (m_debug)
							print("line: " + line);


						// Each matching line is kept and followed by fixed lines that build the
						// dependency and asset lists.
						if(line.ToLower().Contains ("set featuredasset"))
						{
							WriteToConsole("Found set featuredasset");

							output += line;
							output += "\n";
							output += "set featuredassets list-latest-versions $(featuredassets)";
							output += "\n";
							output += "set dependencies list-dependencies $(featuredassets)";
							output += "\n";
							output += "set dependencies list-latest-versions $(dependencies)";
							output += "\n\n";

							output += "rem - Make a list of dependencies which were not sourced from the DLS.";
							output += "\n";
							output += "set G_ALL_ASSETS searchbycategory -a \"\"";
							output += "\n";
							output += "set G_DLS_ASSETS filterbystatus \"D\" $(G_ALL_ASSETS)";
							output += "\n";
							output += "set G_LATEST_VERSIONS_OF_DLS_ASSETS list-latest-versions $(G_DLS_ASSETS)";
							output += "\n";
							output += "set G_ROUTES searchbycategory \"RT\"";
							output += "\n";
							output += "set PAYWARE_ASSETS list $(ed:dependencies-featuredassets-G_LATEST_VERSIONS_OF_DLS_ASSETS)";

						}
							
						// A line can match both tests; export lines are rewritten by three
						// literal, case-sensitive replacements.
						if(line.ToLower().Contains ("export-package"))
						{
							WriteToConsole("Found export-package");
							output += "\n\n";

							line = line.Replace ("desktop", "desktop;stripsource");
							line = line.Replace ("$(env:BUILDNUMBER)", "12345");
							line = line.Replace ("$(featuredassets)", "$(ed:dependencies)");

							output += line;
						}

						yield return null;
					}
					sr.Close();

					output += "\n\n";
					output += "time \"End: "+filenameRef+"\"";

					WriteToConsole("Finished parsing " + filename);
					WriteToConsole("Writing new build script for " + filename);

					// Accumulated across every file of the run; ProcessCompile clears it first.
					m_exportAllTXTOuput += "async @" + newFilename + "\n";
	
					// Written into the output folder under the new name; an existing file of that
					// name is overwritten.
					StreamWriter sw = new StreamWriter(m_outputDir + newFilename);
					sw.WriteLine(output);

					// The writer stays open across this short wait and is closed afterwards.
					yield return new WaitForSeconds(0.01f);

					sw.Close();

					WriteToConsole("Finished " + filename);

				}
			}



			
		}

		// Started only after every child folder is done; ProcessDirectory itself ends without
		// waiting for it.
		StartCoroutine (ProcessDirectoryContent (m_directoryContentStr));

		yield return null;
	}
	
	private IEnumerator ProcessDirectoryContent (string a_dir)
	{
		// Each folder two levels down adds one line, e.g. a_dir\pack\route adds a line ending in
		// included-content/route.
		foreach (string dir in System.IO.Directory.GetDirectories(a_dir))
		{
			WriteToConsole("DIR: " + dir);

			foreach (string subDir in System.IO.Directory.GetDirectories(dir))
			{
				int lastIndex = subDir.LastIndexOf(Path.DirectorySeparatorChar);
				string dirName = subDir.Substring (lastIndex+1, subDir.Length - (lastIndex+1));

				// Like the export list, this field is cleared when a run starts.
				m_installTaneDeluxeTXTOuput += "async installfrompath -original -keyword \"$(dir:builtin)/../../../../../../../../../included-content/"+dirName+"\"\n";
			}
		}

		// Both list files are rewritten whole on every run.
		StreamWriter sw = new StreamWriter(m_outputDir + "install-tane-deluxe.txt");
		sw.WriteLine(m_installTaneDeluxeTXTOuput);

		yield return new WaitForSeconds(0.01f);

		sw.Close();

		//========
		// PROCESS EXPORT ALL FILES
		//========

		sw = new StreamWriter(m_outputDir + "export-all.txt");
		sw.WriteLine(m_exportAllTXTOuput);

		yield return new WaitForSeconds(0.01f);

		sw.Close();

		// COMPLETE
		m_processing = false;
		yield return null;
	}

	private void Stop()
	{
		// Halts every coroutine on this component, including the processing chain, and lets
		// Compile start again.
		StopAllCoroutines ();
		m_compiling = false;

		WriteToConsole("Processing ...STOPPED");
	}

	private void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Appends one line to the console label, and to the log when m_debug is set; when a_clear is
	/// true or m_lineCountMax messages are shown, the label is replaced instead.
	/// </summary>
	private void WriteToConsole(string a_str, bool a_clear = false)
	{
		a_str += "\n";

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
			// Zero only before the very first message, because a clear resets the count and it is
			// then incremented.
			if (m_lineCount == 0)
			{
				m_console.text = a_str;
			}
			else
			{
				m_console.text += a_str;
			}
		}

		m_lineCount ++;

		if(m_debug)
			MonoBehaviour.print(a_str);
	}

}
