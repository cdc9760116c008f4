/*
 * Lists or deletes every file whose path contains the Search For text, case-insensitively, in the
 * typed directory and all folders below it. ProcessCompile checks the inputs, then calls
 * ProcessDirectory, which recurses synchronously through each folder. The whole walk therefore
 * ends before ProcessCompile's first wait, with m_processCount already back at zero. With the
 * preview toggle on, matches are only reported, and only files are ever deleted.
 */
using UnityEngine;
using System;
using System.Collections;

public class MainCompilerDel : MonoBehaviour
{
	private bool m_compiling = false;
	private int m_processCount = 0;
	private int m_lineCount = 0;
	private int m_lineCountMax = 22;
	
	public UIButton m_btnComplie;
	public UILabel m_directory;
	public UILabel m_searchFor;
	public UILabel m_console;
	public UIToggle m_previewDeletion;
	
	// Use this for initialization
	private void Awake ()
	{
		if (Instance != null) {
			Destroy (this);
			return;
		}
		
		Instance = this;
		
		WriteToConsole ("Welcome to the new all files and folders app.");
		WriteToConsole ("Enter a path in the 'Directory' text box and some text in the 'Search For' text box.");
		WriteToConsole ("Hit 'Process' and all files and folders that contain your 'Search For' string will be deleted in the 'Directory' you have entered.");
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
		if (!m_compiling) {
			m_compiling = true;
			
			StartCoroutine (ProcessCompile ());
		}
	}
	
	IEnumerator ProcessCompile ()
	{
		WriteToConsole ("Processing ...STARTED");
		
		if (!System.IO.Directory.Exists (m_directory.text)) {
			WriteToConsole ("Directory doesn't exist");
			m_compiling = false;
			
			WriteToConsole ("Processing ...DONE");
			yield break;
		}
		
		// An empty search text matches every path, so it is refused unless the run is only a
		// preview.
		if (!m_previewDeletion.value && m_searchFor.text == string.Empty) {
			WriteToConsole ("Search For text is empty");
			m_compiling = false;
			
			WriteToConsole ("Processing ...DONE");
			yield break;
		}
		
		ProcessDirectory (m_directory.text, m_previewDeletion.value);
		
		yield return new WaitForSeconds (1.0f);
		
		while (m_processCount > 0) {
			yield return null;
		}
		
		WriteToConsole ("Processing ...DONE");
			
		yield return null;
		
		m_compiling = false;
	}
	
	void ProcessDirectory (string a_dir, bool a_previewDeletion = true)
	{
		m_processCount++;
		
		try {
			WriteToConsole ("DIR: " + a_dir);
			
			foreach (string filename in System.IO.Directory.GetFiles(a_dir)) {
				if (!a_previewDeletion) {
					// The match runs on the full path, which includes a_dir, so text found in the
					// root path itself matches every file below it.
					if (filename.ToLower().Contains(m_searchFor.text.ToLower())) {
						WriteToConsole ("FILE DELETED: " + filename);
						System.IO.File.Delete (filename);
					}
				} else {
					if (filename.ToLower().Contains(m_searchFor.text.ToLower())) {
						WriteToConsole ("FILE SHOW: " + filename);
					}
				}
			}
			
			foreach (var dir in System.IO.Directory.GetDirectories(a_dir)) {
				ProcessDirectory (dir, a_previewDeletion);
			}
		} catch (Exception x) {
			// Any failure, such as a file that cannot be deleted, abandons the rest of this folder
			// and its subfolders, but the count is still lowered.
			WriteToConsole (x.Message);
		}
		
		m_processCount--;
	}
	
	void Stop ()
	{
		StopAllCoroutines ();
		m_compiling = false;
		WriteToConsole ("Processing ...STOPPED");
	}
	
	void Quit ()
	{
		Application.Quit ();
	}
	
	void WriteToConsole (string a_str, bool a_clear = false)
	{
		a_str += "\n";
		
		// The label holds up to 22 calls' worth of text; the 23rd call replaces the label and
		// restarts the count at 1.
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
	}
	
	public static MainCompilerDel Instance {
		get;
		set;
	}
}
