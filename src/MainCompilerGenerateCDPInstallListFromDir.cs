/*
 * Looks for .cdp files in a directory typed into a UI label and in its direct subdirectories, and
 * appends one install-package line per file to script.txt in an output folder inside that
 * directory. A button click runs Compile, which prepares the folder, removes the old script and
 * starts ProcessCompile. ProcessCompile starts ProcessDirectory, which runs ProcessFilesInDir once
 * per subdirectory and then on the root. The coroutines take turns by polling the shared flags
 * m_processing and m_processingFilesInDir each frame. WriteToConsole keeps a short rolling log on
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MainCompilerGenerateCDPInstallListFromDir : MonoBehaviour
{
	/// <summary>
	/// Blocks a second Compile while a run is active, and keeps the spinner turning in Update.
	/// </summary>
	private bool 					m_compiling 				;

	private int 					m_processCount 				;
	private int 					m_lineCount 				;

	public UIButton 				m_btnComplie 				;

	public UILabel 					m_directorySource 			;
	private string 					m_directoryStr 				;
	public UILabel 					m_console 					;
	public UISprite 				m_loading 					;

	/// <summary>
	/// ProcessCompile sets this and waits for ProcessDirectory to clear it.
	/// </summary>
	private bool 					m_processing 				;

	public  bool 					m_debug 					= true;
	public UIToggle 				m_forBuildScript 			;
	public UIToggle 				m_toggleOne 				;

	private int 					m_lineCountMax 				= 16;

	private string 					m_outputDir 				= string.Empty;
	private string 					m_installTaneDeluxeTXTOuput = string.Empty;
	private string 					m_exportAllTXTOuput 		= string.Empty;

	/// <summary>
	/// True while one directory's files are being read, so ProcessDirectory handles directories one
	/// at a time.
	/// </summary>
	private bool 					m_processingFilesInDir 		;

	public static MainCompilerGenerateCDPInstallListFromDir Instance { get; set; }

	void Awake()
	{
		// Check for existing instance and enforce singleton pattern
		if ( Instance != null )
		{
			// Removes only this component, leaving its GameObject alive.
			GameObject.Destroy( this );
			return;
		}

		// Set the singleton instance to ourself
		Instance = this;

		// Initial debugging message
		WriteToConsole( "This application will search the current and direct child directories to find any .cdp files (so root folder and one level of sub folders). The application will find all .cdp files then write out an install line for each." );
		WriteToConsole( "\nAll generated files will be under the 'Output' folder for their root directory." );

		if ( m_loading )
		{
			m_loading.gameObject.SetActive( false );
		}
	}

	// Use this for initialization
	void Start ()
	{
		if ( Instance != this )
		{
			return;
		}

		// Setup UI callbacks
		if ( m_btnComplie )
		{
			UIEventListener.Get( m_btnComplie.gameObject ).onClick += OnClick;
		}
	}

	private void OnClick( GameObject a_obj )
	{
		// Compile the install list
		if ( a_obj == m_btnComplie.gameObject )
		{
			Compile();
			return;
		}
	}

	private void Compile()
	{
		if ( m_compiling == false )
		{
			// The label is read once, so editing it during a run has no effect on that run.
			m_directoryStr		= m_directorySource.text;
			m_outputDir			= m_directorySource.text;

			string outputStr 	= "\\output\\";
			// Avoids a doubled separator when the path already ends in a backslash, e.g.
			// "C:\pkgs\" gives "C:\pkgs\output\".
			if ( m_outputDir.EndsWith( "\\" ) )
			{
				outputStr 		= "output\\";
			}

			m_outputDir			+= outputStr;
			// The folder is created only if the source exists; a missing source is reported later
			// by ProcessCompile.
			if ( Directory.Exists( m_directoryStr ) && !Directory.Exists( m_outputDir ) )
			{
				Directory.CreateDirectory( m_outputDir );
			}

			// ProcessFilesInDir opens the script in append mode, so the old file is deleted to
			// start each run fresh.
			if ( File.Exists( m_outputDir + "\\script.txt" ) )
			{
				File.Delete( m_outputDir + "\\script.txt" );
			}

			m_compiling 		= true;
			StartCoroutine( ProcessCompile() );
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if ( m_compiling && m_loading )
		{
			m_loading.transform.Rotate( new Vector3( 0f, 0f, 1f), -400f * Time.deltaTime );
		}
	}


	private IEnumerator ProcessCompile()
	{
		m_processing 			= true;
		WriteToConsole( "Processing ...STARTED" );

		if ( m_loading )
		{
			m_loading.gameObject.SetActive( true );
			m_loading.spriteName= "loading_icon";
		}

		if ( !Directory.Exists( m_directoryStr ) )
		{
			WriteToConsole( "ERROR: Directory doesn't exist" );
			m_compiling 		= false;
			WriteToConsole( "Processing ...DONE" );
			yield break;
		}

		//Process the directory
		StartCoroutine( ProcessDirectory( m_directoryStr ) );
		
		yield return new WaitForSeconds( 1f );

		while ( m_processing == true )
		{
			yield return null;
		}

		WriteToConsole( "Processing ...DONE", true );
		if ( m_loading )
		{
			m_loading.spriteName			= "loading_complete_icon";
			m_loading.transform.rotation	= Quaternion.identity;
		}

		yield return null;
		// Cleared one frame after completion, which lets the button start a new run.
		m_compiling = false;
	}

	private IEnumerator ProcessDirectory( string a_dir )
	{
		WriteToConsole( "ProcessDirectory DIR: " + a_dir );
		// Only direct children are listed, so nested folders deeper than one level are never
		// searched.
		string[] 		allDirs 			= Directory.GetDirectories( a_dir );
		foreach( string dir in allDirs )
		{
			WriteToConsole( "DIR: " + dir );

			//Process the files in that directory
			StartCoroutine( ProcessFilesInDir(dir) );
			yield return new WaitForSeconds( 0.05f );

			while( m_processingFilesInDir == true )
			{
				yield return null;
			}
		}

		yield return new WaitForSeconds( 0.05f );
		while( m_processingFilesInDir == true )
		{
			yield return null;
		}

		// The root is handled last, so for a root with subfolder A, A's lines come before the
		// root's.
		StartCoroutine( ProcessFilesInDir(a_dir) );
		yield return new WaitForSeconds( 0.05f );
		while( m_processingFilesInDir == true )
		{
			yield return null;
		}

		m_processing = false;
		yield return null;
	}

	private IEnumerator ProcessFilesInDir( string a_dir )
	{
		m_processingFilesInDir 			= true;
		// Read once per directory, so changing the toggle mid-directory cannot mix line formats
		// within one block.
		bool					toggleOneChecked= m_toggleOne.value;
		string 					output 			= string.Empty;

		string[] 				allFiles 		= Directory.GetFiles( a_dir );
		foreach( string filename in allFiles )
		{
			if ( m_debug )
			{
				print( "parsing filename: " + filename );
			}

			//Look for CDP files
			if( filename.ToLower().EndsWith(".cdp") )
			{
				if ( toggleOneChecked )
				{
					// For C:\p\a.cdp this gives install-package -sideload "C:\p\a.cdp", ended by a
					// bare carriage return.
					output += "install-package -sideload \"" + filename + "\"\r";
				}
				else
				{
					output += "install-package \"" + filename + "\"\r";
				}
			}

			// Checks one file per frame, which keeps the UI responsive.
			yield return null;
		}

		//Write the output
		StreamWriter sw = new StreamWriter( m_outputDir + "\\script.txt", true );
		sw.WriteLine( output );
		yield return new WaitForSeconds( 0.01f);
		sw.Close();

		m_processingFilesInDir = false;
	}

	/// <summary>
	/// Halts every coroutine this behaviour started and clears the compile and per-directory flags.
	/// </summary>
	private void Stop()
	{
		StopAllCoroutines();
		m_compiling 			= false;
		m_processingFilesInDir 	= false;
		WriteToConsole( "Processing ...STOPPED" );
	}

	private void Quit()
	{
		Application.Quit();
	}

	private void WriteToConsole( string a_str, bool a_clear = false )
	{
		a_str += "\n";

		// With a limit of 16, messages 1 to 16 pile up and the 17th replaces the whole text,
		// starting a new count.
		if ( m_lineCount >= m_lineCountMax )
		{
			a_clear = true;
		}

		if ( a_clear == true )
		{
			m_console.text = a_str;
			m_lineCount = 0;
		}
		else if ( m_lineCount == 0 )
		{
			m_console.text = a_str;
		}
		else
		{
			m_console.text += a_str;
		}
		m_lineCount++;

		if ( m_debug )
		{
			print( a_str );
		}
	}
}
