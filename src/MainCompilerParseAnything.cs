/*
 * Reads .txt and .rtf files in each immediate subfolder of a typed source folder and takes a kuid,
 * a username, an author, a license and an email line from each file. It writes these as
 * comma-separated rows to output.txt in an output folder inside the source folder. A click runs
 * Compile, which builds the output path and starts ProcessCompile. That coroutine starts
 * ProcessDirectory and polls the shared m_processing flag, which ProcessDirectory clears only
 * after writing the file. Parsing yields once per line and once per file, so the UI keeps
 * updating, and every step is echoed through WriteToConsole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using UnityEngine.Rendering;

public class MainCompilerParseAnything : MonoBehaviour
{
	public static MainCompilerParseAnything Instance{ get; set; }

	public bool m_debug 		= true;

	/// <summary>
	/// True from a click until the run ends or fails its folder check; it blocks a second run and
	/// drives the spinner in Update.
	/// </summary>
	bool m_compiling 			= false;
	int m_processCount			=	0;
	/// <summary>
	/// Number of messages shown since the console label was last replaced; at m_lineCountMax the
	/// next message replaces the text.
	/// </summary>
	int m_lineCount			=	0;
	int m_lineCountMax	= 16;

	public UIButton m_btnComplie;
	public UILabel m_directorySource;
	string m_directoryStr;
	public UILabel m_console;
	public UISprite m_loading;

	/// <summary>
	/// Raised by ProcessCompile and cleared by ProcessDirectory once output.txt is closed;
	/// ProcessCompile polls it to know the walk is over.
	/// </summary>
	bool m_processing = false;

	public UIToggle	m_forBuildScript;

	string m_outputDir						= string.Empty;
	string m_installTaneDeluxeTXTOuput		= string.Empty;
	string m_exportAllTXTOuput				= string.Empty;	

	/// <summary>
	/// One record per .txt or .rtf file read in this run, emptied once the rows are written.
	/// </summary>
	public List<AssetContainer> m_assets		= new List<AssetContainer>();

	void Awake()
	{
		// Only the first instance registers; a later one removes its own component and leaves
		// Instance unchanged.
		if(Instance != null)
		{
			Destroy(this);
			return;
		}
		Instance = this;

		WriteToConsole("This application will search a directory and it's children to find any .txt or .rtf files. The application will find all <kuid>'s, Asset Names, Asset Authors and Asset Email Address within a file then write out that files listing to output.txt.", false);
		WriteToConsole("\nAll generated files will be under the 'Output' folder.", false);

		if(m_loading)
			m_loading.gameObject.SetActive(false);

	}

	// Use this for initialization
	void Start ()
	{
		// Keeps a duplicate from hooking the button, so one click starts one run.
		if (Instance != this)
		    return;

		if(m_btnComplie)
			UIEventListener.Get(m_btnComplie.gameObject).onClick += OnClick;
	}
	    
	void OnClick(GameObject a_obj)
	{
		if(a_obj == m_btnComplie.gameObject)
		{
			Compile();
		}
	}

	void Compile()
	{
		
		// Clicks while a run is going are ignored.
		if(!m_compiling)
		{
			m_directoryStr  = m_directorySource.text;

			int directoryCount = m_directoryStr.Split('\\').Length - 1;

			m_outputDir	= m_directorySource.text;
			// The output folder goes inside the source folder: "C:\assets" gives
			// "C:\assets\output\", and "C:\assets\" gives the same path without a doubled
			// separator.
			string directoryDivider = "\\output\\";
			// An empty source label has no last character to look at.
			if(m_outputDir.Length > 0 && m_outputDir[m_outputDir.Length-1] == '\\')
				directoryDivider = "output\\";
			m_outputDir	+= directoryDivider;

			// Only made inside a source folder that exists, so a mistyped or empty one is reported
			// by ProcessCompile rather than made.
			if(!Directory.Exists(m_outputDir) && Directory.Exists(m_directoryStr))
				Directory.CreateDirectory(m_outputDir);

			// Set before the coroutine starts, so a second click in the same frame is refused.
			m_compiling	= true;
			StartCoroutine(ProcessCompile());
		}
	}

	void Update()
	{
		if(m_compiling)
		{
			// Turns the spinner 400 degrees a second about its z axis, scaled by frame time so the
			// speed does not depend on frame rate.
			if(m_loading)
				m_loading.transform.Rotate(new Vector3(0,0,1), -400 * Time.deltaTime);
		}
	}

	IEnumerator ProcessCompile()
	{
		// Raised before ProcessDirectory starts, so the wait below cannot find it already false.
		m_processing	= true;

		WriteToConsole("Processing ...STARTED");

		if(m_loading)
		{
			m_loading.gameObject.SetActive(true);
			m_loading.spriteName		= "loading_icon";
		}

		// A missing folder ends the run here and writes no output.
		if(!Directory.Exists(m_directoryStr))
		{
			WriteToConsole("ERROR: Directory doesn't exist");
			m_compiling	= false;
			WriteToConsole("Processing ...DONE");
			yield break;
		}

		StartCoroutine(ProcessDirectory(m_directoryStr));

		// Waits at least one second, then one frame at a time until ProcessDirectory clears
		// m_processing after writing output.txt.
		yield return new WaitForSeconds(1.0f);

		while(m_processing)
		{
			yield return null;
		}

		WriteToConsole("Processing ...DONE", true);
		if(m_loading)
		{
			m_loading.spriteName									= "loading_complete_icon";
			m_loading.transform.rotation = Quaternion.identity;
		}

		yield return null;
		m_compiling	= false;
	}

	IEnumerator ProcessDirectory(string a_dir)
	{
		// Only direct subfolders are walked, so files in a_dir itself and in deeper folders are
		// not read.
		string[] directories = Directory.GetDirectories(a_dir);
		for(int i=0; i < directories.Length; i++)
		{
			string dir = directories[i];
			// The output folder is made below a_dir before the walk; its output.txt is not read back.
			if(Path.GetFileName(dir) == "output")
				continue;
			WriteToConsole("DIR: " + dir);

			// A folder that cannot be listed, or a file that cannot be opened, is skipped with its
			// message, so m_processing is still cleared.
			string[] fileNames;
			try
			{
				fileNames = Directory.GetFiles(dir);
			}
			catch(System.Exception e)
			{
				WriteToConsole(e.Message);
				continue;
			}
			for(int j=0; j < fileNames.Length; j++)
			{
				string filename = fileNames[j];

				if(m_debug)
					print("parsing filename: " + filename);

				// A fresh record per file; only .txt and .rtf files add theirs to m_assets.
				AssetContainer asset		= new AssetContainer();

				// EndsWith, so a backup such as "a.txt.bak" or a file in a folder named "x.txt" is
				// not read.
				if (filename.ToLower().EndsWith(".txt") || filename.ToLower().EndsWith(".rtf")) 
				{
					StreamReader sr;
					try
					{
						sr 		= new StreamReader(filename);
					}
					catch(System.Exception e)
					{
						WriteToConsole(e.Message);
						continue;
					}

					WriteToConsole("Started parsing " + filename);

					while(!sr.EndOfStream)
					{
						string line			= sr.ReadLine();

						WriteToConsole("ReadLine: " + line);

						bool endOfLine		= false;
						bool isKuid			= false;
						string kuidStr		= string.Empty;
						int index			= 0;
						int length			= line.Length;

						bool writeLine		= false;
						// Checks every lowercased character; the line becomes the email when it
						// holds an @ and contains .com or .net, or when it contains contact-email
						// anywhere, because && binds before ||. Empty lines skip the loop.
						while(!endOfLine && line.Length > 0)
						{
							string c		= line[index].ToString().ToLower();

							index++;
							if(index >= length)
								endOfLine	= true;

							//email
							if((c == "@") && (line.Contains(".com") || line.Contains(".net")) || line.Contains("contact-email"))
							{
								writeLine	= true;
							}
						}

						index		= 0;
						endOfLine	= false;

						string kuidCheck	= "kuid ";
						// Contains runs first, which guarantees the line is at least five
						// characters long, so Substring cannot run past its end; the line must
						// start with "kuid ".
						if(line.Contains(kuidCheck) && line.Substring(0, kuidCheck.Length) == kuidCheck)
						{
							// Collects each span from "<kuid" to the next ">"; the start is
							// matched on the raw line, while the stored characters are lowercased.
							// For example, "kuid <kuid2:100:200:1>" stores "<kuid2:100:200:1>". A
							// later kuid on the line, or in the file, replaces an earlier one.
							while(!endOfLine && line.Length > 0)
							{
								string c		= line[index].ToString().ToLower();

								if(c == "<" && line.Length >= index + "<kuid".Length && line.Substring(index, "<kuid".Length) == "<kuid")
								{
									isKuid		= true;
								}
								if(isKuid)
								{
									kuidStr		+= c;
								}
								if(c == ">" && isKuid)
								{
									asset.m_assetKuid	= kuidStr;

									WriteToConsole("asset.m_assetKuid " + asset.m_assetKuid);

									isKuid		= false;
									kuidStr		= string.Empty;
								}

								index++;
								if(index >= length)
									endOfLine	= true;
							}
						}

						// The whole line is stored, not just the address, and a later matching
						// line replaces it.
						if(writeLine)
						{
							asset.m_authorEmail	= line;
							WriteToConsole("asset.m_authorEmail " + asset.m_authorEmail);
						}

						string usernameCheck		= "username ";
						// Same prefix rule as the kuid test; the rest of the line, trimmed,
						// becomes the name, so "username  Red Box " gives "Red Box".
						if(line.Contains(usernameCheck) && line.Substring(0, usernameCheck.Length) == usernameCheck)
						{
							asset.m_assetName		= line.Substring(usernameCheck.Length, line.Length - usernameCheck.Length).Trim();

							WriteToConsole("asset.m_assetName " + asset.m_assetName);
						}

						string authorCheck		= "author ";
						// Same prefix rule as username.
						if(line.Contains(authorCheck) && line.Substring(0, authorCheck.Length) == authorCheck)
						{
							asset.m_authorName		= line.Substring(authorCheck.Length, line.Length - authorCheck.Length).Trim();

							WriteToConsole("asset.m_authorName " + asset.m_authorName);
						}

						string licenceCheck		= "license ";
						if(line.Contains(licenceCheck) && line.Substring(0, licenceCheck.Length) == licenceCheck)
						{
							asset.m_license		= line.Substring(licenceCheck.Length, line.Length - licenceCheck.Length).Trim();

							WriteToConsole("asset.m_license " + asset.m_license);
						}

						// Yields one frame per line, so a 200-line file takes at least 200 frames.
						yield return null;
					}

					sr.Close();

					WriteToConsole("Finished parsing " + filename);

					// Added even when no field matched; the row builder below drops such records.
					m_assets.Add(asset);
				}

				// Also yields for files that were skipped by extension.
				yield return null;
			}
		}

		string outputFilename		= "output.txt";
		WriteToConsole("Writing assets to new xml file " + outputFilename);
		m_exportAllTXTOuput				= string.Empty;
	
		// Each record becomes one row of its non-empty fields in kuid, name, author, email,
		// license order, each followed by a comma. For example, a kuid and an author alone give
		// "<kuid:1:2>,Some Author,". A record with no fields gives no row.
		for(int i=0; i < m_assets.Count; i++)
		{
			bool addLine	= false;

			if(m_assets[i].m_assetKuid != string.Empty)
			{
				m_exportAllTXTOuput	+= m_assets[i].m_assetKuid + ",";
				addLine	= true;
			}
			if(m_assets[i].m_assetName != string.Empty)
			{
				m_exportAllTXTOuput	+= m_assets[i].m_assetName + ",";
				addLine	= true;
			}
			if(m_assets[i].m_authorName != string.Empty)
			{
				m_exportAllTXTOuput	+= m_assets[i].m_authorName + ",";
				addLine	= true;
			}
			if(m_assets[i].m_authorEmail != string.Empty)
			{
				m_exportAllTXTOuput	+= m_assets[i].m_authorEmail + ",";
				addLine	= true;
			}
			if(m_assets[i].m_license != string.Empty)
			{
				m_exportAllTXTOuput	+= m_assets[i].m_license + ",";
				addLine	= true;
			}

			if(addLine)
				m_exportAllTXTOuput	+= "\n";
		}

		// Emptied so that the next run does not write these records again.
		m_assets.Clear();

		// Replaces any output.txt from an earlier run.
		StreamWriter writer 	= new StreamWriter(m_outputDir + outputFilename); 
		writer.WriteLine(m_exportAllTXTOuput);
		yield return new WaitForSeconds(0.01f);	
		writer.Close();

		WriteToConsole("Finished output " + outputFilename);

		// Cleared only after the writer is closed, so ProcessCompile reports DONE on a finished
		// file.
		m_processing	= false;
	}

	void Stop()
	{
		StopAllCoroutines();
		// The stopped run neither writes nor clears its assets, so they are dropped here, and a new
		// run may start.
		m_assets.Clear();
		m_compiling	= false;
		WriteToConsole("Processing ...STOPPED");
	}

	void Quit()
	{
		Application.Quit();
	}

	
	/// <summary>
	/// Each call appends one message. When m_lineCount has reached 16, the next call replaces the
	/// label text and the count restarts at 1; a_clear forces that replacement.
	/// </summary>
	void WriteToConsole(string a_str, bool a_clear=false)
	{
		a_str	+= "\n";

		if(m_lineCount >= m_lineCountMax)
			a_clear	= true;

		if(a_clear)
		{
			m_console.text	= a_str;
			m_lineCount = 0;
		}
		else
		{
			if(m_lineCount == 0)
			{
				m_console.text		= a_str;
			}
			else
				m_console.text	+= a_str;
		}
		m_lineCount++;

		if(m_debug)
			print(a_str);

		
	}
}
