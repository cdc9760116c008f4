/*
 * Copies each .txt and .rtf script from the child folders of an entered directory into an output
 * folder, prefixing REM to lines that contain 44 right after a space, quote, slash or hyphen. It
 * also gathers .tzarc file names into one listing file. Compile trims the path, builds the output
 * path and starts ProcessCompile, which starts ProcessDirectory and then polls m_processing until
 * ProcessDirectory clears it after writing the listing. Meanwhile m_compiling blocks new runs and
 * drives the spinner in Update, and WriteToConsole reports progress.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only the first instance becomes Instance and hooks the button; later ones destroy themselves in
/// Awake.
/// </summary>
public class MainCompilerGenerateNewBuildScripts2 : MonoBehaviour 
{
	// === FIELDS ===

	public static MainCompilerGenerateNewBuildScripts2 Instance { get; set; }		// singleton

	private bool m_compiling;
	private int m_processCount;
	private int m_lineCount;

	public UIButton m_btnComplie;
	public UILabel m_directorySource;
	private string m_directoryStr;
	public UILabel m_console;
	public UISprite m_loading;

	/// <summary>
	/// Set by ProcessCompile and cleared at the end of ProcessDirectory, which ends the wait in
	/// ProcessCompile.
	/// </summary>
	private bool m_processing;

	public UIToggle m_forBuildScript;

	public bool m_debug = true;
	/// <summary>
	/// The label is replaced on the 17th message, after 16 have been shown.
	/// </summary>
	private int m_lineCountMax = 16;

	private string m_outputDir = string.Empty;
	private string m_installTaneDeluxeTXTOuput = string.Empty;
	private string m_exportAllTXTOuput = string.Empty;

	// MONOBEHAVIOUR METHODS

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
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
			m_directoryStr = m_directorySource.text;
			int directoryStrCount = m_directoryStr.Split('\\').Length - 1;
			// Same trimming rule as the first variant: with more than one backslash a trailing
			// backslash is dropped.
			if(directoryStrCount > 1 && m_directoryStr.EndsWith("\\"))
			{
				int dirLastIndex = m_directoryStr.LastIndexOf("\\");
				m_directoryStr = m_directoryStr.Substring(0, dirLastIndex );
			}

			// Output folder comes from the untrimmed label text.
			m_outputDir = m_directorySource.text;

			// For example, "C:\a" and "C:\a\" both give "C:\a\output\".
			string outputStr = "\\output\\";
			if(m_outputDir.EndsWith("\\"))
			{
				outputStr = "output\\";
			}
			m_outputDir += outputStr;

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
			m_loading.transform.Rotate (new Vector3(0.0f, 0.0f, 1.0f),  -400 * Time.deltaTime);
		}
	}

	private IEnumerator ProcessCompile()
	{
		m_processing = true;
		WriteToConsole("Processing ...STARTED");

		if (m_loading)
		{
			m_loading.gameObject.SetActive(true);
			m_loading.spriteName = "loading_icon";
		}

		// Only the source folder is checked here; no content folder is used.
		if(!System.IO.Directory.Exists(m_directoryStr))
		{
			WriteToConsole("ERROR: Directory doesn't exist");

			m_compiling = false;
			WriteToConsole("Processing ...DONE");
			yield break;
		}

		// Started, not yielded on, so its end is seen only through m_processing.
		StartCoroutine (ProcessDirectory (m_directoryStr));

		yield return new WaitForSeconds(1.0f);

		while (m_processing == true) 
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
	}

	private IEnumerator ProcessDirectory (string a_dir)
	{
		// Collected across all child folders and written once at the end of the walk.
		string outputKuidListing = string.Empty;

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

				if (filename.ToLower().Contains (".txt") || filename.ToLower().Contains (".rtf"))
				{
					// A script that cannot be opened is skipped with its message, so m_processing is
					// still cleared.
					StreamReader sr;
					// The first open only tests that the file can be read; it is then closed and
					// reopened at once.
					try { sr = new StreamReader(filename); }
					catch (Exception e) { WriteToConsole(e.Message); continue; }
					sr.Close();

					sr = new StreamReader(filename);

					WriteToConsole("Started parsing " + filename);

					while (sr.EndOfStream == false) 
					{
						string line = sr.ReadLine ();

						if (m_debug)
						{
							print ("line: " + line);
						}

						//===================
						// START - COMMENT OUT ASYNC archive-package
						//===================

						if (line.ToLower ().Contains ("dsfsdff async archive-package \"44")) 
						{
							// Lines containing the literal in the test above are kept unchanged.
							output += line;
							output += "\n";
						} 
						else 
						{
							// The match is on the lowercased line, e.g. "async archive-package
							// \"44x\"" becomes "REM async archive-package \"44x\"".
							if (line.ToLower().Contains(" 44") || line.ToLower().Contains("\"44") || line.ToLower().Contains("/44") || line.ToLower().Contains("-44"))
							{
								line = "REM " + line;
							}

							output += line;
							output += "\n";
						}

						// Yielding after each line keeps the UI updating during long files.
						yield return null;
					}
					sr.Close();

					WriteToConsole("Finished parsing " + filename);
					WriteToConsole("Writing new build script for " + filename);

					int lastIndex = filename.LastIndexOf(Path.DirectorySeparatorChar);
					// The output keeps the source file name, so equal names in two child folders
					// write the same file and the later one wins.
					string filenameRef = filename.Substring (lastIndex+1, filename.Length - (lastIndex+1));

					StreamWriter sw = new StreamWriter(m_outputDir + filenameRef);
					sw.WriteLine(output);

					yield return new WaitForSeconds(0.01f);

					sw.Close();

					WriteToConsole("Finished " + filename);
				}
				else if (filename.ToLower().Contains (".tzarc"))
				{
					// Each entry is wrapped in angle brackets and followed by a comma.
					outputKuidListing += "<";
					int index = filename.LastIndexOf(Path.DirectorySeparatorChar);
					string filenameRef = filename.Substring (index+1, filename.Length - (index+1));
					filenameRef = filenameRef.Replace (".tzarc", string.Empty);
					// The extension is removed and spaces become colons, so "a b.tzarc" adds
					// "<a:b>," to the listing.
					filenameRef = filenameRef.Replace (" ", ":");
					outputKuidListing += filenameRef + ">,";
				}
			}
		}

		// The listing is written even when no .tzarc file was found, as an empty line.
		StreamWriter swListing = new StreamWriter(m_outputDir + "kuid_listing.txt");
		swListing.WriteLine(outputKuidListing);

		yield return new WaitForSeconds(0.01f);

		swListing.Close();

		// Clearing this lets ProcessCompile show DONE and reset m_compiling.
		m_processing = false;

		yield return null;
	}
		
	/// <summary>
	/// Writes the export buffer to archive-packages.txt in the output folder and then clears
	/// m_processing.
	/// </summary>
	private IEnumerator ProcessDirectoryContent ()
	{
		//========
		// PROCESS EXPORT ALL FILES
		//========

		StreamWriter sw = new StreamWriter(m_outputDir + "archive-packages.txt");
		sw.WriteLine(m_exportAllTXTOuput);

		yield return new WaitForSeconds(0.01f);

		sw.Close();

		// COMPLETE
		m_processing = false;
		yield return null;
	}

	private void Stop()
	{
		// Halts every coroutine on this component and lets Compile start again.
		StopAllCoroutines ();
		m_compiling = false;

		WriteToConsole("Processing ...STOPPED");
	}

	private void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Adds one line to the console label; after m_lineCountMax messages, or when a_clear is true,
	/// the label is replaced.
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
