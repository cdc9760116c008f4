/*
 * Generates a texture text file beside each .tga image found below the working directory, and
 * writes two build text files. A singleton MonoBehaviour sets itself up in Awake and hooks the
 * compile button in Start. On click it writes a package script named from UI label values, then a
 * build sheet of fixed text. The texture pass runs as a coroutine started by Compile:
 * ProcessDirectory walks the tree once deleting old texture.txt files, then again creating new
 * ones. m_processCount tracks open directory visits, m_compiling blocks overlapping runs, and
 * WriteToConsole keeps a line counter that wraps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;

public class MainCompiler : MonoBehaviour
{
	public static MainCompiler Instance {get; set;}
	
	private bool m_compiling = false;
	/// <summary>
	/// Raised on entry to each ProcessDirectory call and lowered at its end, so it is zero once
	/// every nested visit has returned.
	/// </summary>
	private int m_processCount = 0;
	
	private int m_lineCount = 0;
	/// <summary>
	/// Once m_lineCount reaches this value, the next WriteToConsole call restarts the count as if
	/// asked to clear.
	/// </summary>
	private int m_lineCountMax = 35;
	
	public UIButton m_btnComplie;

	public UILabel m_labelKUIDs;
	public UILabel m_labelInstallFromPath;
	public UILabel m_labelProductName;
	public UILabel m_labelPackageID;
	public UILabel m_labelAuthor;
	public UILabel m_labelType;

    void Awake()
    {
        // if we already have an instance set
        if (Instance != null)
        {
            // Destroy(this) removes only this component, not its GameObject, so an extra copy
            // drops out and the first instance keeps the static slot.
            Destroy(this);
            return;
        }

        // otherwise we are the first
        Instance = this;

		// These four calls bring the line counter to 4 before any compile output.
		WriteToConsole("Welcome to the SpeedTree Compiler.");
		WriteToConsole("This will compile all your Trainz Texture .txt files for all your SpeedTrees.");
		WriteToConsole("The current folder you are in is:");
		WriteToConsole(Directory.GetCurrentDirectory());
    }

	// Use this for initialization
	void Start ()
	{
		// Do not do anything if it is not the first one
		if (Instance != this)
		{
			// A duplicate returns here without subscribing, so one click never triggers the
			// handler twice.
			return;
		}
		
		if(m_btnComplie)
		{
			// Only added when the button is assigned; OnClick reads m_btnComplie.gameObject, so it
			// relies on this guard having passed.
			UIEventListener.Get(m_btnComplie.gameObject).onClick += OnClick;
		}
	}

	void OnClick(GameObject a_obj)
	{
		if(a_obj == m_btnComplie.gameObject)
		{
			print("Compile ...");
			// The package script is written first; if it throws, for example on an unassigned
			// label, the build sheet is not written on that click.
			CreateTXTScript();
			CreateBuildSheetScript();
		}
	}

	void Compile()
	{
		// A second call while a run is in progress does nothing; the flag is cleared when
		// ProcessCompile reaches its end or Stop is called.
		if(!m_compiling)
		{
			m_compiling = true;
			StartCoroutine(ProcessCompile());
		}
	}

	IEnumerator ProcessCompile()
	{
		WriteToConsole("Compiling ...STARTED");
		
		// The clean pass runs first so texture files whose .tga has since been removed do not
		// survive into the new output.
		ProcessDirectory(Directory.GetCurrentDirectory(), true);
		yield return new WaitForSeconds(1.0f);
		// Waits frame by frame until every directory visit has decremented the counter back to
		// zero.
		while (m_processCount > 0)
		{
			yield return null;
		}
		
		ProcessDirectory(Directory.GetCurrentDirectory());
		yield return new WaitForSeconds(1.0f);
		while (m_processCount > 0)
		{
			yield return null;
		}
		
		WriteToConsole("Compiling ...DONE");
		// One more frame passes before the flag clears, so a Compile call in the same frame as
		// DONE is still ignored.
		yield return null;	
		m_compiling = false;
	}

	void ProcessDirectory(string a_dir, bool a_clean = false)
    {
		m_processCount++;
		
		try
		{
			// Only files inside subdirectories are handled; files lying directly in the starting
			// folder are never listed or touched.
			string[] dirs = Directory.GetDirectories(a_dir);
	
			foreach (string dir in dirs)
			{
				WriteToConsole("DIR: " + dir);
				
				string[] files = Directory.GetFiles(dir);
	
				foreach (string file in files)
				{
					if(a_clean)
					{
						// The test is on the lowercased full path, so "Leaf.Texture.TXT" is
						// deleted as well.
						if(file.ToLower().Contains("texture.txt"))
						{
							WriteToConsole("FILE->DELETED: " + file);
							File.Delete(file);
						}
					}
					else
					{
						if(file.ToLower().Contains(".tga"))
						{
							WriteToConsole("FILE: " + file);
							
							string fileName = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
							// The last four characters are cut off whatever their case, so
							// "Leaf.TGA" gives "Leaf" and then "Leaf.texture.txt".
							string textureFileName = fileName.Substring(0, fileName.Length - 4);//Remove .tga
							textureFileName += ".texture.txt";
							
							string folder = dir + "\\"; 
							
							WriteToConsole("FILE->CREATE: " + folder + textureFileName);
					
							// Checked before "bark", so "barknormal.tga" gets the normal-map hint
							// line and no opaque hint.
							if(fileName.ToLower().Contains("normal.tga"))
							{
								string[] lines = {"Primary=" + fileName, "Alpha=" + fileName, "Tile=st", "NormalMapHint=normalmap"};
								// WriteAllLines overwrites any existing file of the same name, so
								// a rerun without the clean pass still replaces old content.
								File.WriteAllLines(folder + textureFileName, lines);
							}
							else if(fileName.ToLower().Contains("bark"))
							{
								string[] lines = {"Primary=" + fileName, "Alpha=" + fileName, "Tile=st", "AlphaHint=opaque"};
								File.WriteAllLines(folder + textureFileName, lines);
							}
							else
							{
								string[] lines = {"Primary=" + fileName, "Alpha=" + fileName, "Tile=st"};
								File.WriteAllLines(folder + textureFileName, lines);
							}
						}
					}
				}
				
				// Recursion happens after this folder's files, so a folder is finished before its
				// children are visited.
				ProcessDirectory(dir, a_clean);
			}
		}
		catch(System.Exception e)
		{
			// An exception ends the loop of this call only; a failure inside a nested call is
			// caught there, and the caller goes on with its next sibling.
			WriteToConsole(e.Message);
			// This tool has no console label, so the error also goes to the log.
			print(e.Message);
		} 
		
		// Placed after the catch so the count drops even when the directory listing fails.
		m_processCount--;
    }
    
	void Stop()
	{
		// Halts ProcessCompile wherever it is waiting; clearing the flag then lets Compile start a
		// fresh run.
		StopAllCoroutines();
		m_compiling = false;
		WriteToConsole("Compiling ...STOPPED");
	}

	void Quit()
	{
		Application.Quit();
	}
	
	void WriteToConsole(string a_str, bool a_clear = false)
	{
		// With a maximum of 35, the 36th call resets the count to 0 and increments it to 1.
		if(m_lineCount >= m_lineCountMax)
		{
			a_clear = true;
		}

		if(a_clear)
		{
			m_lineCount = 0;
		}

		m_lineCount++;
	}

	void CreateTXTScript()
	{
		// Only literal spaces are replaced, so "Oak Tree 2" becomes "Oak_Tree_2" while tabs stay.
		string str_product = Regex.Replace(m_labelProductName.text, " ", "_");
		// Forms "packageID-type-author-product", used both as the .txt file name here and as the
		// .cdp name in the archive line.
		string str_text_to_filesave = m_labelPackageID.text + "-" + m_labelType.text + "-" + m_labelAuthor.text + "-" + str_product;

		string str_script = string.Empty;
		
		str_script += "registeraccount \"autobuild\" \"PASSWORD_PLACEHOLDER\"";
		str_script += "\n";
		str_script += "\n";
		
		// The install path label is joined to the product with no separator added, so the label
		// text must already end with one.
		str_script += "installfrompath " + "\"" + m_labelInstallFromPath.text + str_product + "\"";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "set installedassets searchbycategory \"\"";
		str_script += "\n";
		str_script += "set ofe filterbystatus \"E\" $(installedassets)";
		str_script += "\n";
		str_script += "commit $(ofe)";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "downloadcontentlistings";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "set installedassets searchbycategory \"\"";
		str_script += "\n";
		str_script += "set latestversions list-latest-versions $(installedassets)";
		str_script += "\n";
		str_script += "set dlslatestversions filterbystatus \"Dp\" $(latestversions)";
		str_script += "\n";
		
		str_script += "set deletelocal filterbystatus \"L\" $(dlslatestversions)";
		str_script += "\n";
		str_script += "delete $(deletelocal)";
		str_script += "\n";
		
		str_script += "set downloadfromdls filterbystatus \"i\" $(dlslatestversions)";
		str_script += "\n";
		str_script += "installfromdls $(downloadfromdls)";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "set installedassets searchbycategory \"\"";
		str_script += "\n";
		str_script += "set obsolete filterbystatus \"O\" $(installedassets)";
		str_script += "\n";
		str_script += "delete $(obsolete)";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "set installedassets searchbycategory \"\"";
		str_script += "\n";		
		str_script += "set missingdeps filterbystatus \"M\" $(installedassets)";
		str_script += "\n";
		str_script += "set deps list-dependencies $(missingdeps)";
		str_script += "\n";
		str_script += "set latestversiondeps list-latest-versions $(deps)";
		str_script += "\n";
		str_script += "set dlsdeps filterbystatus \"iD\" $(latestversiondeps)";
		str_script += "\n";
		str_script += "installfromdls $(dlsdeps)";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "prebuild";
		str_script += "\n";
		str_script += "\n";
		
		// "$(env:BUILDNUMBER)" is written literally; nothing here expands it, and the KUIDs label
		// is wrapped in quotes as one argument.
		str_script += "export-package desktop " + m_labelPackageID.text + " $(env:BUILDNUMBER) " + "\"" + m_labelKUIDs.text + "\"";
		str_script += "\n";
		str_script += "\n";
		
		// Adds a third newline before the last command, and the script ends without a trailing
		// newline.
		str_script += "\n";
		str_script += "archive-package " + str_text_to_filesave + ".cdp " + "userdata\\packages\\" + m_labelPackageID.text ;

		// The relative file name places the script in the current working directory, replacing any
		// earlier file with that name.
		File.WriteAllText(str_text_to_filesave + ".txt", str_script);
	}
	
	void CreateBuildSheetScript()
	{
		// The sheet body below is built from fixed strings and does not use the label values.
		string str_product = Regex.Replace(m_labelProductName.text, " ", "_");
		
		string str_script = string.Empty;
		
		str_script += "TARGET PLATFORM";
		str_script += "\n";
		str_script += "\n";
		str_script += "trainz-ios-380";
		str_script += "\n";
		str_script += "\n";

		
		str_script += "BUILD PLATFORM:";
		str_script += "\n";
		str_script += "\n";
		str_script += "latest minibuild";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "PACKAGE DEFINITION FILE:";
		str_script += "\n";
		str_script += "\n";
		str_script += "//trainz/included-content/dlc/buildscripts/scXXX-loco-janedoe-Flyingscotsman.txt";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "CONTENT SOURCES USED:";
		str_script += "\n";
		str_script += "\n";
		str_script += "//trainz/included-content/flying_scotsman/...";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "EXPECTED OUTPUT:";
		str_script += "\n";
		str_script += "\n";
		str_script += "scXXX-loco-janedoe-flying scotsman-<buildnumber>.cdp";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "FENRATO DETAILS:";
		str_script += "\n";
		str_script += "\n";
		str_script += "Internal Test ResourceID: \tqatest:SCXXX";
		str_script += "\n";
		str_script += "Internal Test Resource Name:\tFlying Scotsman - QA TEST <buildnumber>";
		str_script += "\n";
		str_script += "\n";
		str_script += "External Test ResourceID: \tbetatest:SCXXX";
		str_script += "\n";
		str_script += "External Test Resource Name:\tFlying Scotsman - BETA TEST <buildnumber>";
		str_script += "\n";
		str_script += "\n";
		str_script += "Release ResourceID: \t\tpromo:SCXXX";
		str_script += "\n";
		str_script += "Release Resource Name:\t\tFlying Scotsman";
		str_script += "\n";
		str_script += "\n";

		str_script += "FENRATO PLATFORMS:";
		str_script += "\n";
		str_script += "\n";
		str_script += "trainz-macosx-380";
		str_script += "\n";
		str_script += "trainz-win32-380"; 
		str_script += "\n";
		str_script += "trainzfree-steamworks-380";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "REPRESENTATIVE KUID:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<kuid:44090:1015>";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "FEATURED CONTENT:";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "SESSIONS:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<none>";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "ROUTES:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<none>";
		str_script += "\n";
		str_script += "\n";
		

		
		str_script += "CONSISTS:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<none>";
		str_script += "\n";
		str_script += "\n";
		

		
		str_script += "LOCOMOTIVES:";
		str_script += "\n";
		str_script += "\n";
		str_script += "LNER A3 Flying Scotsman,<kuid:44090:1015>";
		str_script += "\n";
		str_script += "\n";
		

		str_script += "ROLLING STOCK:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<none>";
		str_script += "\n";
		str_script += "\n";
		
		str_script += "INDUSTRIES:";
		str_script += "\n";
		str_script += "\n";
		str_script += "<none>";
		str_script += "\n";
		str_script += "\n";
		



		// Each click overwrites this one fixed file name in the working directory.
		File.WriteAllText("test_buildsheet.txt", str_script);
	}
}
