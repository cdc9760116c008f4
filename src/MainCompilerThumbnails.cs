/*
 * Walks every folder below a typed root. It appends a thumbnails block to any config.txt that
 * lacks one and writes a thumbnail.jpg into each folder that has a config file but no thumbnail. A
 * click runs Compile, which starts ProcessCompile. ProcessCompile starts ProcessDirectory on the
 * root and waits until the shared m_processCount drops to zero. ProcessDirectory starts a new copy
 * of itself for each subfolder, so many walks run at once, each yielding once per file and once
 * per config line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;


public class MainCompilerThumbnails : MonoBehaviour
{
	public static MainCompilerThumbnails Instance{ get; set; }

	public bool m_debug 		= true;

	bool m_compiling 			= false;
	int m_processCount			=	0;
	/// <summary>
	/// Number of messages shown since the console label was last replaced; at m_lineCountMax the
	/// next message replaces the text.
	/// </summary>
	int m_lineCount			=	0;
	int m_lineCountMax	= 16;

	public UIButton m_btnComplie;
	public UILabel m_directory;
	public UILabel m_console;
	public UISprite m_loading;

	List<string> m_dlsListing		= new List<string>();

	/// <summary>
	/// JPEG bytes of the default image, encoded once in Awake. It stays empty when images/thumbnail
	/// is not found, and a folder given the default then gets an empty thumbnail.jpg.
	/// </summary>
	byte[] m_textureBytes	= new byte[0];

	void Awake()
	{
		if(Instance != null)
		{
			Destroy(this);
			return;
		}
		Instance = this;

		WriteToConsole("This application will search all config.txt files and see if the thumbnails tag exists within the files. All folders (including sub-folders) will be searched for a config.txt file within each directory.");
		WriteToConsole(string.Empty);
		WriteToConsole("The application also generates thumbnail images if they do not exist. It will find the first image and use that as the thumbnail or use the default image ( located in \"Trainz_Thumbnail_Generator_Data\\Resources\\thumbnail.jpg\" ) to generate a thumbnail.jpg file.");

		if(m_loading)
			m_loading.gameObject.SetActive(false);

		// Resources.Load takes the path without an extension, relative to a Resources folder.
		Texture2D defaultThumbnailTexture	= (Texture2D)Resources.Load("images/thumbnail");

		if(m_debug)
			print("defaultThumbnailTexutre: " + defaultThumbnailTexture);

		if(defaultThumbnailTexture)
		{
			m_textureBytes	= defaultThumbnailTexture.EncodeToJPG();
		}

		if(m_debug)
			print("m_textureBytes: " + m_textureBytes.Length);
	}

	// Use this for initialization
	void Start ()
	{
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
			m_compiling	= true;
			StartCoroutine(ProcessCompile());
		}
	}

	void Update()
	{
		if(m_compiling)
		{
			if(m_loading)
				m_loading.transform.Rotate(new Vector3(0,0,1), -400 * Time.deltaTime);
		}
	}

	IEnumerator ProcessCompile()
	{
		WriteToConsole("Processing ...STARTED");

		if(m_loading)
		{
			m_loading.gameObject.SetActive(true);
			m_loading.spriteName		= "loading_icon";
		}

		m_dlsListing.Clear();

		// A missing root ends the run without touching any file.
		if(!Directory.Exists(m_directory.text))
		{
			WriteToConsole("Directory doesn't exist");
			m_compiling	= false;
			WriteToConsole("Processing ...DONE");
			yield break;
		}

		StartCoroutine(ProcessDirectory(m_directory.text));

		// Waits at least one second, then until every walk started under the root has finished.
		yield return new WaitForSeconds(1.0f);

		while(m_processCount > 0)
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
		// StartCoroutine runs a new walk up to its first yield, so a child counts itself before
		// its parent's finally lowers the count, and the count cannot reach zero while walks
		// remain.
		m_processCount++;

		// The decrement is in the finally, so a folder that cannot be read or a locked file ends
		// this walk without leaving the count up and ProcessCompile waiting forever.
		try
		{
			// Files of the root itself are never examined; each walk looks at the files of its
			// subfolders and hands each subfolder to its own walk.
			foreach(string dir in Directory.GetDirectories(a_dir))
			{
				WriteToConsole("DIR: " + dir);



				bool thumbnailFileFound	= false;
				bool hasConfigFile		= false;

				// Only printed; the default bytes written come from m_textureBytes.
				string defaultFileToUseAsThumbnail	= Application.dataPath + "/Resources/images/thumbnail.jpg";

				if(m_debug)
					print("defaultFileToUseAsThumbnail: " + defaultFileToUseAsThumbnail);

				string localFileToUseAsThumbnail	= string.Empty;

				foreach(string filename in Directory.GetFiles(dir))
				{
				

					if(m_debug)
						print("parsing filename: " + filename);

					// Matches the lowercased full path, so a name such as myconfig.txt also
					// counts.
					if(filename.ToLower().Contains("config.txt") ) 
					{
						bool thumbnailsTagFound		= false;

						hasConfigFile		= true;

						StreamReader sr 		= new StreamReader(filename);


						// Stops at the first line containing "thumbnails" in any case, yielding
						// one frame per line read.
						while(!sr.EndOfStream && !thumbnailsTagFound)
						{
							string line			= sr.ReadLine();

							if(m_debug)
								print("line: " + line);


							if(line.ToLower().Contains("thumbnails"))
							{
								if(m_debug)
									print("thumbnails tag found");
								WriteToConsole("thumbnails tag found");

								thumbnailsTagFound	= true;
							}

							yield return null;
						}

						sr.Close();

						//add tag here
						if(!thumbnailsTagFound)
						{
							// Appends a block naming a 240 by 180 thumbnail.jpg, the file name
							// this walk creates below.
							StreamWriter sw 		= File.AppendText(filename); 

							sw.WriteLine();
							sw.WriteLine("thumbnails");
							sw.WriteLine("{");
							sw.WriteLine("	0");
							sw.WriteLine("	{");
							sw.WriteLine("		width					240");
							sw.WriteLine("		height					180");
							sw.WriteLine("		image					\"thumbnail.jpg\"");
							sw.WriteLine("	}");
							sw.WriteLine("}");
							sw.WriteLine();

							sw.Close();
						}

					}
					//found thumbnail img
					else if(filename.ToLower().Contains("thumbnail.jpg") ) 
					{
						if(m_debug)
							print("thumbnails tag found");
						WriteToConsole("found thumbnail.jpg");

						thumbnailFileFound	= true;
					}
					else if(filename.ToLower().Contains(".jpg") && !filename.ToLower().Contains("thumbnail.jpg")  ) 
					{
						if(m_debug)
							print("found .jpg file to use as thumbnail");
						WriteToConsole("found .jpg file to use as thumbnail");

						// Keeps the first other .jpg in the order returned by Directory.GetFiles.
						if(localFileToUseAsThumbnail == string.Empty)
							localFileToUseAsThumbnail	= filename;
					}

					yield return null;
				}

				//if this is an asset
				if(!thumbnailFileFound && hasConfigFile)
				{
					string outputFile	= "thumbnail.jpg";

					if(localFileToUseAsThumbnail == string.Empty)
					{
						if(!File.Exists(dir + "\\" + outputFile))
						{
							File.WriteAllBytes(dir + "\\" + outputFile, m_textureBytes);
							if(m_debug)
								print("Using image in here as thumbnail: " + defaultFileToUseAsThumbnail);
							WriteToConsole("Using image in here as thumbnail: " + defaultFileToUseAsThumbnail);
							if(m_debug)
								print("Creating thumbnail image in here: " + dir + "\\" + outputFile);
							WriteToConsole("Creating thumbnail image in here: " + dir + "\\" + outputFile);
						}
					}
					else
					{
						// File.Copy without overwrite throws when the target exists, so the check
						// comes first.
						if(!File.Exists(dir + "\\" + outputFile))
						{
							File.Copy(localFileToUseAsThumbnail, dir + "\\" + outputFile);
							if(m_debug)
								print("Using image in here as thumbnail: " + localFileToUseAsThumbnail);
							WriteToConsole("Using image in here as thumbnail: " + localFileToUseAsThumbnail);
							if(m_debug)
								print("Creating thumbnail image in here: " + dir + "\\" + outputFile);
							WriteToConsole("Creating thumbnail image in here: " + dir + "\\" + outputFile);
						}
					}
				}

				// Each subfolder gets its own walk, started after this folder's files are done;
				// the walks then interleave frame by frame.
				StartCoroutine(ProcessDirectory(dir));
			}
		}
		finally
		{
			m_processCount--;
		}
		yield return null;
	}

	void Stop()
	{
		StopAllCoroutines();
		m_compiling	= false;
		// Set to zero directly so that a new run does not wait on walks that were stopped.
		m_processCount	= 0;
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
