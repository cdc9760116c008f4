/*
 * Builds a list of request URLs, one per config.txt found below the directory typed into
 * m_directory, and copies each folder's thumbnail.jpg to that directory under a name taken from
 * its kuid. ProcessCompile starts one ProcessDirectory coroutine for the root. Each walker parses
 * the files of every subfolder, appends finished URLs to the shared m_dlsListing and starts a
 * walker for that subfolder. Once the shared m_processCount falls to zero, ProcessCompile writes
 * m_dlsListing to DLS.txt in the root, one URL per line. Config parsing reads one line per frame
 * and stops as soon as kuid, category, description, username and trainz-build are all known.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainCompilerDLS : MonoBehaviour
{
	private bool m_compiling = false;
	private int m_processCount = 0;
	private int m_lineCount = 0;
	
	public bool m_debug = true;
	
	public UIButton m_btnComplie;
	public UILabel m_directory;
	public UILabel m_console;
	public UISprite m_loading;
	
	public UIToggle m_isMobile;
	public UIToggle m_applyParentIfPossible;
	
	private int m_lineCountMax = 16;
	
	private List<string> m_dlsListing = new List<string> ();

	// Use this for initialization
	private void Awake ()
	{
		// Only the first instance registers; a later copy removes its own component.
		if (Instance != null) {
			Destroy (this);
			return;
		}
		
		Instance = this;
		
		// Lines are counted per call, so a message with embedded newlines still counts as one of
		// the m_lineCountMax lines.
		WriteToConsole ("This application will search all config.txt files under the sub directorys and create DLS URL's for them in a file called 'DLS.txt'. This output file will be generated in the root of the directory that is being searched.\n");
		WriteToConsole ("Enter a path in the 'Directory' text box then hit 'Process' and all folders and subfolders that contain a config.txt file will be searched and have a listing generated for them.\n");
		WriteToConsole ("NOTE: Currently only generates the Category RT (routes) and SS (sessions) ...");
		
		if (m_loading) {
			m_loading.gameObject.SetActive (false);
		}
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
		
		// The list is cleared so a repeat run does not carry over the previous run's URLs.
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
		
		WriteToConsole ("About to write output ... ", true);
		
		yield return new WaitForSeconds (0.5f);
		
		// A StreamWriter opened this way replaces any existing DLS.txt.
		System.IO.StreamWriter sw = new System.IO.StreamWriter(m_directory.text + "/DLS.txt");
		
		for (int lIndex = 0; lIndex < m_dlsListing.Count; ++lIndex) {
			WriteToConsole (m_dlsListing[lIndex]);
			sw.WriteLine (m_dlsListing[lIndex]);
			// Each entry costs at least 0.01 seconds, so 500 entries take five seconds or more.
			yield return new WaitForSeconds (0.01f);
		}
		
		sw.Close ();
		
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
		m_processCount++;
		
		// Files lying directly in the root directory are never parsed, since each walker reads
		// only the files of a_dir's subfolders.
		foreach (var dir in System.IO.Directory.GetDirectories(a_dir)) {
			WriteToConsole ("DIR: " + dir);
			
			// These are declared per subfolder, so a kuid parsed from config.txt is still set when
			// the same folder's thumbnail.jpg comes up, and nothing carries into the next folder.
			string kuid = string.Empty;
			string kuid_parent = string.Empty;
			string kuid_type = string.Empty;
			string kuid_desc = string.Empty;
			string kuid_trainz_build = string.Empty;
			string kuid_name = string.Empty;
			
			// A folder that cannot be listed is skipped with its message, walk and all, so
			// m_processCount still drops.
			string[] fileNames;
			try {
				fileNames = System.IO.Directory.GetFiles(dir);
			} catch (Exception e) {
				WriteToConsole (e.Message);
				continue;
			}
			// In name order, as Windows lists them, so config.txt gives the kuid before thumbnail.jpg.
			Array.Sort(fileNames);
			foreach (string filename in fileNames) {
				if (m_debug)
					print ("parsing filename: " + filename);

				if ( filename.ToLower().Contains("config.txt") ) {
					
					string URL = "http://www.dls-admin.example/admin/scripts/AddPaywareAsset.php?";
					
					string file_contents = string.Empty;
					
					bool more_info_exists = false;
					
					System.IO.StreamReader reader;
					
					// A config locked by another program is skipped with its message.
					try {
						file_contents = System.IO.File.ReadAllText (filename);
						reader = new System.IO.StreamReader(filename);
					} catch (Exception e) {
						WriteToConsole (e.Message);
						continue;
					}
					
					// Reading stops at end of file or once a URL has been added for this config.
					while (!reader.EndOfStream && !more_info_exists) {
						string line = reader.ReadLine ();
						
						if (m_debug)
							print ("line: " + line);
						
						WriteToConsole (line);

						// This is checked before the general kuid test, since map-kuid also
						// contains kuid. Spaces and tabs are dropped, and the slice assumes the
						// key begins the line, so 'map-kuid <kuid:1:2>' gives '<kuid:1:2>'.
						if (line.ToLower ().Contains ("map-kuid")) {
							line = line.Replace(" ", string.Empty);
							line = line.Replace("\t", string.Empty);
							
							kuid_parent = line.Substring ("map-kuid".Length, line.Length - "map-kuid".Length);
							WriteToConsole ("Map KUID = " + kuid_parent);
						} else if (line.ToLower ().Contains ("-kuid") || line.ToLower ().Contains ("_kuid")) {
						} else if (line.ToLower ().Contains ("kuid")) {
							
							// Keys with -kuid or _kuid were passed over above; only the form
							// kuid<kuid counts, so 'kuid <kuid:1:2>' yields '<kuid:1:2>'.
							line = line.Replace(" ", string.Empty);
							line = line.Replace("\t", string.Empty);

							if (line.ToLower ().Contains ("kuid<kuid")) {
								
								kuid = line.Substring ("kuid".Length, line.Length - "kuid".Length);
								WriteToConsole ("KUID = " + kuid);
							}
						}
						
						if (line.ToLower ().Contains ("category-class")) {
							
							line = line.Replace(" ", string.Empty);
							line = line.Replace("\t", string.Empty);
							
							if (line.ToLower ().Contains ("category-class\"")) {
								// This skips the key and its opening quote (15 characters) and
								// drops the last character, so 'category-class "YM"' gives YM,
								// which is mapped to RT; other codes pass through as read.
								kuid_type = line.Substring ("category-class\"".Length, line.Length - "category-class\"".Length - 1);
								
								if (kuid_type == "YP") {
									// %23 is the percent-encoding of '#', so the mobile case sends
									// SS;#TMOB as the category list.
									if (m_isMobile.value)
										kuid_type = "SS;%23TMOB";
									else
										kuid_type = "SS";
								} else if (kuid_type == "YM") {
									kuid_type = "RT";
								}
							
								WriteToConsole ("Category = " + kuid_type);
							}
						}
						
						// Keys with a hyphen after description, and lines without the word, are
						// skipped.
						if (line.ToLower().Contains("description-") || !line.ToLower().Contains("description")) {
						} else {
							// For example, 'description "Hilly route"' leaves ' "Hilly route"',
							// which the loop below trims to '"Hilly route"'.
							line = line.Substring ("description".Length, line.Length - "description".Length);
							line = line.Replace ("\t", string.Empty);
								
							if (line.Length > 1) {
								if (m_debug)
									print ("line.Length > 1");
								
								if (line[0].ToString().ToLower().Contains(" ")) {
									if (m_debug)
										print ("line[0].ToString().ToLower().Contains(\" \")");
									bool trimming = true;
									
									// Each pass removes one leading space and waits a frame, so n
									// spaces of padding cost n+1 frames; at least one character is
									// always kept.
									while (trimming) {
										if (line.Length > 1) {
											if (line[0].ToString().ToLower().Contains(" ")) {
												line = line.Substring (1, line.Length - 1);
												if (m_debug)
													print ("line[0].ToString().ToLower().Contains(\" \"): " + line);
											} else if (line[0].ToString().ToLower().Contains("\t")) {
												line = line.Substring (1, line.Length - 1);
												if (m_debug)
													print ("line[0].ToString().ToLower().Contains(\"\t\"): " + line);
											} else {
												trimming = false;
											}
										} else {
												trimming = false;
										}
										
										yield return null;
									}
								}
							}
							
							if (m_debug)
								print ("NEXT");
													
							// An empty remainder leaves any earlier description in place.
							if (!string.IsNullOrEmpty (line))
								kuid_desc = line.Substring (0, line.Length);
							
							bool useLinesAsDescription = false;
							
							
							string[] descriptionMarkings = kuid_desc.Split (new char[] { '"' });
							
							if (m_debug)
								print ("descriptionMarkings: " + descriptionMarkings.Length);
							
							// A quoted value has at least two quotes and so splits into three or
							// more parts; fewer means the description continues on the next line,
							// up to the end of the file.
							while (descriptionMarkings.Length <= 2 && !reader.EndOfStream) {
								// Continuation lines are consumed here, so they never reach the
								// kuid, category, username or build checks. Joined with a space,
								// '"First' and 'second"' give '"First second"', and blank lines
								// add nothing.
								line = reader.ReadLine ();
						
								if (line.Length > 0) {
									if (kuid_desc.Length > 0 && kuid_desc[kuid_desc.Length - 1] != ' ') {
										kuid_desc += " ";
									}
									
									kuid_desc += line;
								}
								
								descriptionMarkings = kuid_desc.Split (new char[] { '"' });
								
								if (m_debug)
									print ("descriptionMarkings: " + descriptionMarkings.Length);
							}
							
							// replace all speech marks " with nothing
							kuid_desc = kuid_desc.Replace ("\"", string.Empty);
							
							WriteToConsole ("Description = " + kuid_desc);
						
						}
						
						// line now holds whatever the description step left in it, either the
						// trimmed text or the last continuation line, and the tests below run on
						// that text.
						if (line.ToLower().Contains("username-") || !line.ToLower().Contains("username")) {
						} else {
							line = line.Substring ("username".Length, line.Length - "username".Length);
							line = line.Replace ("\t", string.Empty);
								
							if (line.Length > 1) {
								if (m_debug)
									print ("line.Length > 1");

								if (line[0].ToString().ToLower().Contains(" ")) {
									if (m_debug)	
										print ("line[0].ToString().ToLower().Contains(\" \")");
									
									bool trimming = true;
									
									while (trimming) {
										if (line.Length > 1) {
											if (line[0].ToString().ToLower().Contains(" ")) {
												line = line.Substring (1, line.Length - 1);
												if (m_debug)
													print ("line[0].ToString().ToLower().Contains(\" \"): " + line);
											} else if (line[0].ToString().ToLower().Contains("\t")) {
												line = line.Substring (1, line.Length - 1);
												if (m_debug)
													print ("line[0].ToString().ToLower().Contains(\"\t\"): " + line);
											} else {
												trimming = false;
											}
										} else {
											trimming = false;
										}
										
										yield return null;
									}
								}
							}
							
							if (m_debug)
								print ("NEXT");
								
							// This drops the first and last characters, the surrounding quotes, so
							// at least two characters must remain: '"Valley Line"' gives Valley
							// Line.
							kuid_name = line.Substring (1, line.Length - 2);
							
							WriteToConsole ("Name = " + kuid_name);
						}
						
						if (line.ToLower ().Contains ("trainz-build")) {
							line = line.Replace (" ", string.Empty);
							line = line.Replace ("\t", string.Empty);
							
							if (line.ToLower ().Contains ("trainz-build")) {
								// This takes everything after the twelve-letter key once spaces
								// and tabs are gone, so 'trainz-build 3.5' gives 3.5.
								kuid_trainz_build = line.Substring ("trainz-build".Length, line.Length - "trainz-build".Length);
								
								WriteToConsole ("Trainz Build = " + kuid_trainz_build);
							}
						}
						
						// The parent kuid is not required; a config missing any of these five
						// never produces a URL.
						if (!string.IsNullOrEmpty (kuid) && !string.IsNullOrEmpty (kuid_type) && !string.IsNullOrEmpty (kuid_desc) && !string.IsNullOrEmpty (kuid_name) && !string.IsNullOrEmpty (kuid_trainz_build)) {
							more_info_exists = true;
							
							// '?' and '&' would split the query string, so they are replaced
							// before the description is appended; '%' and '#' would end or
							// garble a value, so they are percent-encoded, as '&' in the name.
							kuid_desc = kuid_desc.Replace ('?', '.');
							kuid_desc = kuid_desc.Replace ("&", "and");
							kuid_desc = kuid_desc.Replace ("%", "%25").Replace ("#", "%23");
							kuid_name = kuid_name.Replace ("%", "%25").Replace ("#", "%23").Replace ("&", "%26");
							
							string kuid_dls = URL + "KUID=" + kuid + "&Name=" + kuid_name + "&CategoryList=" + kuid_type + "&Build=" + kuid_trainz_build + "&Description=" + kuid_desc;
							
							// ParentKUID is added only when the toggle is on and the category is
							// not RT, and it is empty if no map-kuid line came before the
							// completing line.
							if (m_applyParentIfPossible.value && kuid_type != "RT") {
								kuid_dls = URL + "KUID=" + kuid + "&Name=" + kuid_name + "&CategoryList=" + kuid_type + "&Build=" + kuid_trainz_build
									+ "&ParentKUID=" + kuid_parent
									+ "&Description=" + kuid_desc;
							}
							
							// For the values above, the entry ends with
							// KUID=<kuid:1:2>&Name=Valley
							// Line&CategoryList=RT&Build=3.5&Description=Hilly route, with spaces
							// left as they are.
							m_dlsListing.Add (kuid_dls);
							
							if (m_debug)
								print ("Add to DLS Listing: " + kuid_dls);
						}
						
						yield return null;
					}
					
					reader.Close ();
				} else if (filename.ToLower().Contains("thumbnail.jpg") && !string.IsNullOrEmpty(kuid)) {
					if (m_debug)
						print ("found thumbnail.jpg");
					
					if (m_debug)
						print ("filename: " + filename);
					
					// The parent path is computed but not used.
					int lastIndex = filename.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					string parentDir = filename.Substring (0, lastIndex);
					
					// This runs only once kuid is set in this folder: '<kuid:1:2>' becomes
					// kuid_1_2.jpg in the root directory. An existing file of that name is kept,
					// and copy failures are only logged.
					string newKuidFilename = kuid.Replace (":", "_");
					newKuidFilename = newKuidFilename.Replace ("<", string.Empty);
					newKuidFilename = newKuidFilename.Replace (">", string.Empty);
					newKuidFilename += ".jpg";
					
					if (m_debug)
						print ("new KUIDFilename: " + newKuidFilename);
					
					if (!System.IO.File.Exists (m_directory.text + "\\" + newKuidFilename)) {
						try {
							System.IO.File.Copy (filename, m_directory.text + "\\" + newKuidFilename);
						
							WriteToConsole ("Writing KUID image: " + m_directory.text + "\\" + newKuidFilename);
						} catch (Exception e) {
							WriteToConsole (e.Message);
						}
					}
				}
			}
			
			// The child raises m_processCount as soon as it starts, before this walker lowers it,
			// so the count reaches zero only when every folder is done.
			StartCoroutine (ProcessDirectory (dir));
		}
		
		m_processCount--;
		
		yield return null;
	}
	
	void Stop ()
	{
		StopAllCoroutines ();
		// The stopped walkers never drop the count, so both are reset for the next run.
		m_processCount = 0;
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
	
	public static MainCompilerDLS Instance {
		get;
		set;
	}
}
