/*
 * Walks every folder below the directory typed into m_directory after the compile button is
 * clicked, reading byte by byte each file whose path contains pit_dirt.texture. Compile starts
 * ProcessCompile, which launches one ProcessDirectory coroutine for the root, and each walker
 * starts another for every subfolder it visits. The walkers share m_processCount, and
 * ProcessCompile reports done only once that count falls to zero. While m_compiling is set, Update
 * spins the loading sprite, and progress goes to the on-screen console through WriteToConsole.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainCompilerCreateTextures : MonoBehaviour
{
	private bool m_compiling = false;
	private int m_processCount = 0;
	private int m_lineCount = 0;
	
	public bool m_debug = true;
	
	public UIButton m_btnComplie;
	public UILabel m_directory;
	public UILabel m_console;
	public UISprite m_loading;
	
	private int m_lineCountMax = 16;
	
	private List<string> m_dlsListing = new List<string> ();
	
	private byte[] m_textureBytes = new byte[]{};

	// Use this for initialization
	private void Awake ()
	{
		// Only the first instance registers itself; a later copy removes its own component and
		// leaves Instance pointing at the first.
		if (Instance != null) {
			Destroy (this);
			return;
		}
		
		Instance = this;
		
		// m_console must already be assigned here, since WriteToConsole writes to its text.
		WriteToConsole ("This application will search all config.txt files and see if the thumbnails tag exists within the files. All folders (including sub-folders) will be searched for a config.txt file within each directory.");
		WriteToConsole (string.Empty);
		WriteToConsole ("The application also generates thumbnail images if they do not exist. It will find the first image and use that as the thumbnail or use the default image ( located in \"Trainz_Thumbnail_Generator_Data\\Resources\\thumbnail.jpg\" ) to generate a thumbnail.jpg file.");
		
		if (m_loading) {
			m_loading.gameObject.SetActive (false);
		}
		
		Texture2D defaultThumbnailTexutre = (Texture2D)Resources.Load ("images/thumbnail");
		
		if (m_debug)
			print ("defaultThumbnailTexutre: " + defaultThumbnailTexutre);
		
		if (defaultThumbnailTexutre) {
			m_textureBytes = defaultThumbnailTexutre.EncodeToJPG ();
		}
		
		if (m_debug)
			print ("m_textureBytes: " + m_textureBytes.Length);
	}
	
	private void Start ()
	{
		if (Instance != this) {
			return;
		}
		
		if (m_btnComplie) {
			UIEventListener.Get (m_btnComplie.gameObject).onClick += OnClick;
		}
		
	}
	
	private void OnClick (GameObject a_obj)
	{
		if (a_obj == m_btnComplie.gameObject) {
			Compile ();
		}
	}
	
	void Compile ()
	{
		// A click during a run is ignored; m_compiling is cleared only when ProcessCompile ends or
		// Stop runs.
		if (!m_compiling) {
			m_compiling = true;
			
			StartCoroutine (ProcessCompile ());
		}
	}
	
	private void Update ()
	{
		if (m_compiling) {
			if (m_loading)
				m_loading.transform.Rotate (new Vector3 (0.0f, 0.0f, 1.0f), -400.0f * Time.deltaTime);
		}
	}
	
	IEnumerator ProcessCompile ()
	{
		WriteToConsole ("Processing ...STARTED");
		
		if (m_loading) {
			m_loading.gameObject.SetActive (true);
			m_loading.spriteName = "loading_icon";
		}
		
		m_dlsListing.Clear ();
		
		if (!System.IO.Directory.Exists (m_directory.text)) {
			WriteToConsole ("Directory doesn't exist");
			m_compiling = false;
			
			WriteToConsole ("Processing ...DONE");
			yield break;
		}
		
		StartCoroutine (ProcessDirectory (m_directory.text));
		
		yield return new WaitForSeconds (1.0f);
		
		while (m_processCount > 0) {
			yield return null;
		}
		
		WriteToConsole ("Processing ...DONE", true);
		
		if (m_loading) {
			m_loading.spriteName = "loading_complete_icon";
			m_loading.transform.rotation = Quaternion.identity;
		}
			
		yield return null;
		
		m_compiling = false;
	}
	
	IEnumerator ProcessDirectory (string a_dir)
	{
		// Every increment here is matched by the decrement in the finally, so a folder or file that
		// cannot be read does not leave ProcessCompile waiting forever.
		m_processCount++;
		
		try {
			// Only subfolders of a_dir are scanned for files, so files lying directly in the root
			// directory are never read; each subfolder's files are checked here, and that folder
			// is then handed to its own walker.
			foreach (var dir in System.IO.Directory.GetDirectories(a_dir)) {
				WriteToConsole ("DIR: " + dir);
			
				bool thumbnailFileFound = false;
				bool hasConfigFile = false;
			
				string defaultFileToUseAsThumbnail = Application.dataPath + "/Resources/images/thumbnail.jpg";
			
				if (m_debug)
					print ("defaultFileToUseAsThumbnail: " + defaultFileToUseAsThumbnail);
			
				string localFileToUseAsThumbnail = string.Empty;
			
				foreach (string filename in System.IO.Directory.GetFiles(dir)) {
					if (m_debug)
						print ("parsing filename: " + filename);

					// The match is case-insensitive and runs on the full path, so a folder name
					// containing the text also qualifies.
					if ( filename.ToLower().Contains("pit_dirt.texture") ) {
						System.IO.BinaryReader br = new System.IO.BinaryReader(System.IO.File.Open(filename, System.IO.FileMode.Open));
					
						int position = 0;
						int length = (int)br.BaseStream.Length;
				
						while (position < length) {
					 
							if (m_debug)
								print("line: " + br.ReadByte());
						
							position++;
							// This reads one byte per frame, so a 6000-byte file takes 100 seconds
							// at 60 frames per second.
							yield return null;
						}
						br.Close ();
					}
				
					yield return null;
				}
			
				// The child walker raises the count as soon as it starts, before this walker's
				// finally lowers it, so the count reaches zero only after the whole tree is done.
				StartCoroutine (ProcessDirectory (dir));
			}
		} finally {
			m_processCount--;
		}
		
		yield return null;
	}
	
	void Stop ()
	{
		StopAllCoroutines ();
		m_compiling = false;
		m_processCount = 0;
		WriteToConsole ("Processing ...STOPPED");
	}
	
	void Quit ()
	{
		Application.Quit ();
	}
	
	void WriteToConsole (string a_str, bool a_clear = false)
	{
		a_str += "\n";
		
		// The label holds at most m_lineCountMax calls' worth of text: with 16, the 17th call
		// replaces the label with its own text and the count restarts at 1.
		if (m_lineCount >= m_lineCountMax) {
			a_clear = true;
		}
		
		if (a_clear) {
			m_console.text = a_str;
			m_lineCount = 0;
		} else {
			if (m_lineCount == 0) {
				m_console.text = a_str;
			} else {
				m_console.text += a_str;
			}
		}
		
		m_lineCount++;
		
		if (m_debug)
			print (a_str);
	}
	
	public static MainCompilerCreateTextures Instance {
		get;
		set;
	}
}
