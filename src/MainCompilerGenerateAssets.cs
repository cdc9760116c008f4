/*
 * Drives a Unity UI tool that walks a chosen folder tree and writes asset text files. It can
 * generate config.txt for scenery, mesh and ground-texture assets, material metadata, and
 * texture.txt sidecars, or rewrite existing config.txt files in place. It also splits or deletes
 * files, compares KUID lists and lists obsolete folders. Start fills the dropdowns and wires
 * listeners, then Compile validates input and starts ProcessCompile. That coroutine runs
 * ProcessDirectory, waits on the shared flags m_processing and m_processingFunc, then writes the
 * log. With m_isPreview set, WriteToFile, CreateDirectory, CreateThumbnail and the copy and delete
 * passes show results in a preview window and leave the disk unchanged.
 */
using TELVOZO.Image.BMP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One MonoBehaviour holds every UI reference and every pass. Compile copies only the directory,
/// KUID and mesh-asset strings. All other options, such as dropdown indices, captions and toggles,
/// are read from the UI at the moment a pass reaches them, so changing a control during a run can
/// affect the rest of that run.
/// </summary>
public class MainCompilerGenerateAssets : MonoBehaviour
{
	// start of vars
	public bool m_debug = true;
	/// <summary>
	/// When set before Start runs, adds the P4 Tools entry to the primary dropdown. The P4 branches
	/// in ProcessDirectory and UpdateOptions can only be reached through that entry.
	/// </summary>
	public bool m_internalBuild = false;
	/// <summary>
	/// Character cap shared by the console and the preview window. WriteToConsole stops adding to
	/// the on-screen console once its text reaches this length. WriteToFile skips a preview block
	/// whose addition would exceed it.
	/// </summary>
	public int m_charLimit = 14999;
	/// <summary>
	/// Pixels of scroll-content height added per text line in both the console and the preview
	/// window. For example, a message that splits into two lines grows the content by 40 at the
	/// default value.
	/// </summary>
	public int m_charSpacerY = 20;

	/// <summary>
	/// Set in Awake by the first instance. A later instance removes its own component and leaves
	/// this reference pointing at the first.
	/// </summary>
	public static MainCompilerGenerateAssets Instance { get; set; }    // singleton
	
	/// <summary>
	/// Blocks a second Compile while a run is in progress. It is cleared at the end of
	/// ProcessCompile, on the missing-directory exit, or by Stop.
	/// </summary>
	bool m_compiling = false;
	/// <summary>
	/// When true, the generated text goes to the preview window instead of files, and folders,
	/// thumbnails, copies and deletions are skipped. GeneratePreview sets it and ClosePreviewWindow
	/// clears it. The workers read it live, so it must not change while a run is in progress.
	/// </summary>
	bool m_isPreview = false;

	/// <summary>
	/// Written as the trainz-build value in every config.txt that the scenery, mesh and
	/// ground-texture generators produce.
	/// </summary>
	public float m_trainzBuild = 4.5f;
	public float m_fadeInPercentage = 0.75f;
	public float m_fadeOutPercentage = 0.50f;

	// counter per process
	string m_output = string.Empty;
	/// <summary>
	/// Folder that receives log.txt and kuidlisting.txt. Compile sets it to the source folder plus
	/// an output subfolder. The m_output field above it holds only the payload of the latest
	/// WriteToFile call, which ProcessCompile inspects after a preview.
	/// </summary>
	string m_outputDir = string.Empty;
	int m_lineCountMax = 20;
	int m_processCount = 0;
	int m_lineCount = 0;

	// process buttons
	public Button m_btnComplie = null;
	public Button m_btnClosePreviewWindow = null;
	public Button m_btnPreview = null;

	// directory source input folder
	public InputField m_directorySource = null;
	/// <summary>
	/// Source folder copied from its input field by Compile and passed to ProcessDirectory. The
	/// ground-texture pass also uses it as the fallback place to take thumbnail.jpg from.
	/// </summary>
	string m_directoryStr = string.Empty;

	// text area output
	public Text m_console = null;
	public Text m_previewWindowConsole = null;

	// text scroll view
	public RectTransform m_previewWindowContent = null;
	public RectTransform m_consoleContent = null;

	// Groups
	public InputField m_kuidSource = null;
	string m_kuidStr = string.Empty;
	string m_kuidPart1 = string.Empty;
	string m_kuidPart2 = string.Empty;
	/// <summary>
	/// Second KUID number for the next generated asset. Compile parses it from the KUID field on
	/// every generate-config run. Each generator adds one after building a config.txt, so the
	/// assets of one run get consecutive numbers.
	/// </summary>
	int m_kuidPart2Int = 0;
	public InputField m_kuidMeshAsset = null;
	/// <summary>
	/// True only when the optional mesh-asset field holds something KUID-like. In that case each
	/// scenery or mesh container gets a mesh-asset line, and the kuid-table gets that KUID as entry
	/// 0.
	/// </summary>
	bool m_kuidMeshAssetEnabled = false;
	string m_kuidMeshAssetStr = string.Empty;
	/// <summary>
	/// Replacement text for find/replace mode. It is emptied and disabled while the just-delete
	/// toggle is on.
	/// </summary>
	public InputField m_replaceWithText = null;

	// processing icon
	public Transform m_processingIconLoading = null;
	public Transform m_processingIconComplete = null;
	public ScrollRect m_consoleScrollView = null;
	public ScrollRect m_previewWindowScrollView = null;

	/// <summary>
	/// Log buffer that gains every console message sent with a_writeOutputToFile set, including
	/// those past the on-screen cap. WriteConsoleToFile saves it to log.txt and empties it.
	/// </summary>
	string m_writeConsoleOutput = string.Empty;

	/// <summary>
	/// Set at the start of ProcessCompile and cleared by ProcessDirectory when its branch ends.
	/// ProcessCompile waits for it to drop before finishing the run.
	/// </summary>
	bool m_processing = false;
	/// <summary>
	/// Driven by the P4 file-listing coroutine. ProcessCompile hides it again when a run finishes.
	/// </summary>
	public Slider m_progressBar = null;

	// groups
	public GameObject m_groupConfigTxt = null;
	public GameObject m_groupMetadataTxt = null;
	public GameObject m_groupTextureTxt = null;
	public GameObject m_groupUpdateConfig = null;
	public GameObject m_groupFBXManipulation = null;
	public GameObject m_groupKUIDManipulation = null;
	public GameObject m_groupInternal = null;
	public GameObject m_groupPreviewWindow = null;

	public GameObject m_updateConfigOptions1 = null;
	public GameObject m_updateConfigOptions2 = null;
	public GameObject m_updateConfigOptions3 = null;

	// dropdowns
	public Dropdown m_dropdownPrimary = null;
	public Dropdown m_dropdownKind = null;
	public Dropdown m_dropdownTileOptions = null;
	public Dropdown m_dropdownAlphaHint = null;
	public Dropdown m_dropdownCompression = null;
	/// <summary>
	/// Its index drives the metadata pass: 0 writes no fade tags, 1 writes a fade-out per clutter
	/// material, and 2 splits clutter materials into a and b variants.
	/// </summary>
	public Dropdown m_dropdownLODTransition = null;
	/// <summary>
	/// ProcessFilesUpdateConfigs switches on this dropdown's index: 0 updates tags, 1 does
	/// find/replace, 2 converts old splines. The option order set in Start must stay in step with
	/// that.
	/// </summary>
	public Dropdown m_dropdownConfigUpdateOptions = null;
	public Dropdown m_dropdownFBXManipulation = null;
	public Dropdown m_dropdownKUIDManipulation = null;
	public Dropdown m_dropdownInternal = null;

	// inputs
	public InputField m_meshScaleMin = null;
	public InputField m_meshScaleMax = null;
	public InputField m_maximumLODDistance = null;
	public InputField m_rotYZRangeMin = null;
	public InputField m_rotYZRangeMax = null;
	public InputField m_categoryClass = null;
	public InputField m_description = null;
	public InputField m_username = null;
	/// <summary>
	/// Number appended to ground-texture usernames when the increment toggle is on. ProcessCompile
	/// resets it to 1 for every run, and it rises after each texture folder that produced an asset.
	/// </summary>
	int m_usernameIncNumVal = 1;
	public InputField m_usernamePrefix = null;
	public InputField m_usernameSuffix = null;
	public InputField m_lodTransitionsConfig = null;
	public InputField m_lodTransitionsMetadata = null;
	public InputField m_lodTransitionsConfigUpdate = null;
	public InputField m_updateConfigTrainzBuild = null;
	/// <summary>
	/// Comma-separated terms. In every update mode, a config.txt is rewritten only if a line
	/// contains one of them. In find/replace mode they are also the ordered sequence of terms to
	/// pass before a replacement happens.
	/// </summary>
	public InputField m_updateConfigMustContain = null;
	public InputField m_kuidVersionNum = null;
	/// <summary>
	/// Search text for both file passes: a single substring for the split, and a comma-separated
	/// list for the delete pass.
	/// </summary>
	public InputField m_fbxManipulationString = null;
	public InputField m_detailScale = null;
	public InputField m_detailTextureScale = null;
	public InputField m_customCategoryListTag = null;
	public InputField m_updateConfigOp3CullDistance = null;
	public InputField m_internalString1 = null;
	/// <summary>
	/// Comma-separated KUID lists compared by ProcessFilesKUIDManipulationNotInBothLists, for
	/// example &lt;kuid:12345:777&gt;,&lt;kuid2:12345:778:2&gt;.
	/// </summary>
	public InputField m_kuidManipListA = null;
	public InputField m_kuidManipListB = null;

	// toggles
	public Toggle m_cullLODLevel = null;
	public Toggle m_modifyMap = null;
	public Toggle m_mipAlgorithm = null;
	public Toggle m_usernameIncNum = null;
	public Toggle m_doesCastShadows = null;
	public Toggle m_twoSided = null;
	public Toggle m_fadeInEndDistance = null;
	public Toggle m_fadeOutEndDistance = null;
	public Toggle m_appendLODNumToMaterialName = null;
	public Toggle m_crossFadeMeshTableLOD = null;
	public Toggle m_updateConfigIncKuid = null;
	public Toggle m_updateConfigOp3IncKuid = null;
	public Toggle m_updateConfigTrainzBuildCheckbox = null;
	public Toggle m_fbxManipulationCaseSensative = null;
	public Toggle m_hideAssetInWinter = null;
	public Toggle m_hideAssetAboveSnowline = null;
	public Toggle m_updateConfigReplaceFirstOnly = null;
	public Toggle m_updateConfigJustDeleteDontReplace = null;
	public Toggle m_updateConfigReplaceTag = null;
	public Toggle m_updateConfigIncLODLevel = null;
	public Toggle m_updateConfigDecLODLevel = null;
	public Toggle m_permitCommit = null;
	public Toggle m_permitEdit = null;
	public Toggle m_permitListing = null;
	public Toggle m_permitPayware = null;
	public Toggle m_kuidManipAnyVersion = null;
	/// <summary>
	/// Read only by the delete pass and shown only while delete is the chosen files option.
	/// </summary>
	public Toggle m_dontDeleteIfMatched = null;

	// other inputs
	public InputField m_materialNames = null;

	// kuid output array
	List<KuidListingObj> m_kuidListingOutput = new List<KuidListingObj>();

	/// <summary>
	/// Claims the singleton and hides the loading icon, completion icon and progress bar until a
	/// run starts.
	/// </summary>
	void Awake()
	{
		// singleton
		if (Instance != null)
		{
			// Destroy(this) removes this component, not its GameObject. The return skips the rest
			// of setup, and Start checks the same condition and exits for such an instance.
			Destroy(this);
			return;
		}

		Instance = this;

		if (m_processingIconLoading)
		{
			m_processingIconLoading.gameObject.SetActive(false);
		}

		if (m_processingIconComplete)
		{
			m_processingIconComplete.gameObject.SetActive(false);
		}

		if (m_progressBar)
		{
			m_progressBar.gameObject.SetActive(false);
		}

		// With m_debug on, the source-folder and KUID fields are prefilled with fixed values. The
		// same flag also echoes console text and folder file counts to the Unity log.
		if (m_debug)
		{
			m_directorySource.text = @"D:\Workspace\Content\Scenery\Plants\Plants 1\Trainz Assets\kuid 661281 96149 Plants Lib 1 - Copy";
			m_kuidSource.text = "<kuid:661281:96150>";
		}
	}

	/// <summary>
	/// Fills each dropdown with its options and hooks the change listeners. Compile,
	/// ProcessDirectory and the UpdateOptions methods compare the lowercased captions against
	/// literal strings, and several dropdowns are also read by index. Renaming or reordering an
	/// option here therefore changes which branch runs.
	/// </summary>
	void Start()
	{
		if (Instance != this)
		{
			return;
		}
		// dropdowns
		if (m_dropdownPrimary)
		{
			List<string> items = new List<string>();
			items.Add("Generate config.txt");
			items.Add("Generate metadata.txt");
			items.Add("Generate texture.txt");
			items.Add("Update config.txt");
			items.Add("files manipulation");
			items.Add("kuid manipulation");

			// The P4 entry exists only in internal builds, so the P4 branches elsewhere cannot be
			// chosen otherwise.
			if (m_internalBuild)
			{
				items.Add("P4 Tools");
			}

			m_dropdownPrimary.AddOptions(items);
			m_dropdownPrimary.onValueChanged.AddListener(DropdownValueChangePrimary);
			m_dropdownPrimary.value = 0;
		}

		if (m_dropdownKind)
		{
			List<string> items = new List<string>();
			items.Add("Groundtexture");
			items.Add("Mesh");
			items.Add("Procedural-Track");
			items.Add("Scenery");

			m_dropdownKind.AddOptions(items);
			m_dropdownKind.onValueChanged.AddListener(DropdownValueChangeKind);
			m_dropdownKind.value = 37;
		}

		if (m_dropdownTileOptions)
		{
			List<string> items = new List<string>();
			items.Add("'s' (tile texture horizontally)");
			items.Add("'t' (tile texture vertically)");
			items.Add("'st' (tile texture horizontally and vertically)");
			items.Add("'none' (no texture tiling)");

			m_dropdownTileOptions.AddOptions(items);
			// Index 2, 'st', is the default. ProcessFilesForTextureSettings maps indices 0 to 3 to
			// Tile=s, Tile=t, Tile=st and Tile=none.
			m_dropdownTileOptions.value = 2;
		}

		if (m_dropdownAlphaHint)
		{
			// Index 0 writes no AlphaHint line. Indices 1 to 3 write the caption text itself, so
			// these captions are the exact values that end up in texture.txt, for example
			// AlphaHint=masked.
			List<string> items = new List<string>();
			items.Add("let Trainz decide based on alpha");
			items.Add("opaque");
			items.Add("semitransparent");
			items.Add("masked");

			m_dropdownAlphaHint.AddOptions(items);
			m_dropdownAlphaHint.value = 0;
		}

		if (m_dropdownCompression)
		{
			// Index 0 writes no Compression line. Indices 1 to 4 write the caption text, for
			// example Compression=dxt5, so the captions double as file values.
			List<string> items = new List<string>();
			items.Add("let Trainz decide");
			items.Add("none");
			items.Add("dxt1");
			items.Add("dxt3");
			items.Add("dxt5");

			m_dropdownCompression.AddOptions(items);
			m_dropdownCompression.value = 0;
		}

		if (m_dropdownLODTransition)
		{
			// The metadata pass uses these positions as numbers, so none, fade-out-lowest and
			// fade-in/out must stay at 0, 1 and 2.
			List<string> items = new List<string>();
			items.Add("Not m.clutter");
			items.Add("m.clutter - fade out lowest LOD only");
			items.Add("m.clutter - fade in/out all LODs");

			m_dropdownLODTransition.AddOptions(items);
			m_dropdownLODTransition.value = 0;

			m_dropdownLODTransition.onValueChanged.AddListener(DropdownValueChangeOptionLODTransition);
		}

		if (m_dropdownConfigUpdateOptions)
		{
			// The option order matches the index switch in ProcessFilesUpdateConfigs and the
			// captions tested in UpdateOptionsConfigUpdate.
			List<string> items = new List<string>();
			items.Add("Update specific tags");
			items.Add("Find/Replace anything");
			items.Add("Convert old spline");

			m_dropdownConfigUpdateOptions.AddOptions(items);
			m_dropdownConfigUpdateOptions.value = 0;

			m_dropdownConfigUpdateOptions.onValueChanged.AddListener(DropdownValueChangeOptionConfigUpdate);
		}

		if (m_dropdownFBXManipulation)
		{
			// ProcessDirectory and UpdateOptionsFBXManipulation compare these captions lowercased,
			// so the exact wording selects the pass.
			List<string> items = new List<string>();
			items.Add("split .fbx into 2 folders");
			items.Add("delete files");

			m_dropdownFBXManipulation.AddOptions(items);
			m_dropdownFBXManipulation.value = 0;

			m_dropdownFBXManipulation.onValueChanged.AddListener(DropdownValueChangeOptionFBXManipulation);
		}

		if (m_dropdownKUIDManipulation)
		{
			List<string> items = new List<string>();
			// ProcessDirectory runs the comparison only when the caption equals this text
			// lowercased.
			items.Add("export kuids not in both lists");

			m_dropdownKUIDManipulation.AddOptions(items);
			m_dropdownKUIDManipulation.value = 0;

			m_dropdownKUIDManipulation.onValueChanged.AddListener(DropdownValueChangeOptionKUIDManipulation);
		}

		if (m_dropdownInternal)
		{
			List<string> items = new List<string>();
			// UpdateOptions and ProcessDirectory test these captions with Contains('folders') and
			// Contains('files'), so each option must keep its keyword.
			items.Add("find obsolete asset folders");
			items.Add("find obsolete asset files");

			m_dropdownInternal.AddOptions(items);
			m_dropdownInternal.value = 0;

			m_dropdownInternal.onValueChanged.AddListener(DropdownValueChangeOptionInternal);
		}

		// Keeps the replace field consistent with the just-delete toggle.
		if (m_updateConfigJustDeleteDontReplace)
		{
			m_updateConfigJustDeleteDontReplace.onValueChanged.AddListener(UpdateConfigJustDeleteDontReplaceToggle);
		}

		// The increase and decrease LOD toggles are made mutually exclusive through their
		// listeners.
		if (m_updateConfigIncLODLevel)
		{
			m_updateConfigIncLODLevel.onValueChanged.AddListener(UpdateConfigIncLODLevelToggle);
		}

		if (m_updateConfigDecLODLevel)
		{
			m_updateConfigDecLODLevel.onValueChanged.AddListener(UpdateConfigDecLODLevelToggle);
		}

		// Run once so the visible panels and help text match the initial dropdown selections
		// before any change event arrives.
		UpdateOptions();
		UpdateOptionsConfigUpdate();

		// buttons
		if (m_btnComplie)
		{
			m_btnComplie.onClick.AddListener(Compile);
		}

		if (m_btnClosePreviewWindow)
		{
			m_btnClosePreviewWindow.onClick.AddListener(ClosePreviewWindow);
		}

		if (m_btnPreview)
		{
			m_btnPreview.onClick.AddListener(GeneratePreview);
		}

		// Hides the preview window at launch and leaves m_isPreview false, so the first Compile
		// writes to disk.
		ClosePreviewWindow();
	}

	/// <summary>
	/// Routes a click on the compile button's GameObject to Compile. m_btnComplie must be assigned,
	/// because its gameObject is read without a check.
	/// </summary>
	void OnClick(GameObject a_obj)
	{
		if (a_obj == m_btnComplie.gameObject)
		{
			Compile();
			return;
		}
	}

	#region options
	void DropdownValueChangePrimary(int a_value)
	{
		UpdateOptions();
	}

	/// <summary>
	/// A kind change rebuilds the whole layout, because the config panel's visible fields depend on
	/// the kind.
	/// </summary>
	void DropdownValueChangeKind(int a_value)
	{
		UpdateOptions();
	}

	void DropdownValueChangeOptionFBXManipulation(int a_value)
	{
		UpdateOptionsFBXManipulation();
	}

	void DropdownValueChangeOptionKUIDManipulation(int a_value)
	{
		UpdateOptionsKUIDManipulation();
	}

	/// <summary>
	/// The internal option's help text and field visibility live inside UpdateOptions, so the full
	/// layout is rebuilt.
	/// </summary>
	void DropdownValueChangeOptionInternal(int a_value)
	{
		UpdateOptions();
	}

	void DropdownValueChangeOptionConfigUpdate(int a_value)
	{
		UpdateOptionsConfigUpdate();
	}

	void DropdownValueChangeOptionLODTransition(int a_value)
	{
		UpdateOptionsLODTransition();
	}

	/// <summary>
	/// The find/replace branch runs when the replace text is non-empty or this toggle is on. An
	/// empty replacement therefore turns each replace into a removal, which is why the field is
	/// cleared.
	/// </summary>
	void UpdateConfigJustDeleteDontReplaceToggle(bool a_value)
	{
		if (a_value)
		{
			m_replaceWithText.text = string.Empty;	// we clear the field otherwise it's messy in code to account for this
			m_replaceWithText.enabled = false;
		}
		else
		{
			m_replaceWithText.enabled = true;
		}
	}

	/// <summary>
	/// Turning one toggle on turns the other off. That raises the other's listener with false,
	/// which does nothing, so the pair cannot trigger each other in a loop.
	/// </summary>
	void UpdateConfigIncLODLevelToggle(bool a_value)
	{
		if (a_value)
		{
			if (m_updateConfigDecLODLevel)
			{
				m_updateConfigDecLODLevel.isOn = false;
			}
		}
	}

	void UpdateConfigDecLODLevelToggle(bool a_value)
	{
		if (a_value)
		{
			if (m_updateConfigIncLODLevel)
			{
				m_updateConfigIncLODLevel.isOn = false;
			}
		}
	}
	#endregion

	#region previewWindow
	/// <summary>
	/// Resets the preview scroll position and hides the window. m_previewWindowScrollView is read
	/// without a null check, so it must be assigned.
	/// </summary>
	void ClosePreviewWindow()
	{
		m_previewWindowScrollView.verticalScrollbar.value = 0.0f;
		if (m_groupPreviewWindow)
		{
			m_groupPreviewWindow.SetActive(false);
		}

		m_isPreview = false;
	}

	/// <summary>
	/// Runs the same pipeline as Compile with m_isPreview set, so each pass produces its text
	/// without writing files.
	/// </summary>
	void GeneratePreview()
	{
		// A run in progress reads m_isPreview live. Ignoring the button here keeps a disk run from
		// switching to preview part-way through.
		if (m_compiling)
		{
			return;
		}

		m_isPreview = true;
		Compile();
		// Compile starts no run on invalid input, and the next run must write to disk.
		m_isPreview = m_compiling;
	}

	/// <summary>
	/// Called by ProcessCompile after the folder check. It resets the preview text to a waiting
	/// message and the content to one line, and WriteToFile then appends one labelled block per
	/// generated file.
	/// </summary>
	void InitPreviewWindow()
	{
		if (m_groupPreviewWindow)
		{
			m_groupPreviewWindow.SetActive(true);
		}

		if (m_previewWindowConsole)
		{
			m_previewWindowConsole.text = "Preview being generated, please wait ...";

			m_previewWindowContent.sizeDelta = new Vector2(0.0f, 20.0f);
		}
	}
	#endregion

	#region this app processing functions
	/// <summary>
	/// Copies the source, KUID and mesh-asset fields, validates them, derives m_outputDir and
	/// starts ProcessCompile. Any failed check clears the console, writes a message and returns
	/// before m_compiling is set, so nothing runs and the next click can try again.
	/// </summary>
	void Compile()
	{
		if (m_compiling)
		{
			return;
		}

		// get vars
		m_directoryStr = m_directorySource.text;
		m_kuidStr = m_kuidSource.text;
		m_kuidMeshAssetStr = m_kuidMeshAsset.text;

		// Only generate config.txt mode builds KUIDs, so only that mode validates the KUID fields.
		// The other modes need just a directory.
		if (m_dropdownPrimary.captionText.text.ToLower() == "generate config.txt")
		{
			// The mesh-asset KUID is optional. An empty field or the field's prompt text disables
			// it, and any value holding '<kuid', '>' and ':' enables it with no further checks.
			if (string.IsNullOrEmpty(m_kuidMeshAssetStr))
			{
				m_kuidMeshAssetEnabled = false;
			}
			else if (m_kuidMeshAssetStr == "Optional kuid mesh-asset for all configs, example <kuid:12345:777>")
			{
				m_kuidMeshAssetEnabled = false;
			}
			else if (m_kuidMeshAssetStr.ToLower().Contains(@"<kuid") && m_kuidMeshAssetStr.ToLower().Contains(@">") && m_kuidMeshAssetStr.ToLower().Contains(@":"))
			{
				m_kuidMeshAssetEnabled = true;
			}
			else
			{
				m_kuidMeshAssetEnabled = false;
			}

			if (string.IsNullOrEmpty(m_kuidStr))
			{
				WriteToConsole("\nKUID field empty, please provide a KUID", true, true);
				return;
			}

			// The field's prompt text counts as empty.
			if (m_kuidStr == "The start of the kuid range, example <kuid:12345:777>")
			{
				WriteToConsole("\nKUID field empty, please provide a KUID", true, true);
				return;
			}

			if (!m_kuidStr.ToLower().Contains(@"<kuid"))
			{
				WriteToConsole("\nKUID is incorrect, please make sure you enter the correct format of <kuid:NUMBER:NUMBER> or <kuid2:NUMBER:NUMBER:VERSION>", true, true);
				return;
			}

			if (!m_kuidStr.ToLower().Contains(@"<") || !m_kuidStr.ToLower().Contains(@">") || !m_kuidStr.ToLower().Contains(@":"))
			{
				WriteToConsole("\nKUID is incorrect, please make sure you enter the correct format of <kuid:NUMBER:NUMBER> or <kuid2:NUMBER:NUMBER:VERSION>", true, true);
				return;
			}

			// The checks below accept '<kuid:A:B>' with exactly two colons and '<kuid2:A:B:V>'
			// with three or more. For example, '<kuid:1:2:3>' fails this test, '<kuid2:1:2>' fails
			// the next, and fewer than two colons fails the one after.
			if ((m_kuidStr.Count(f => f == ':') == 3) && !m_kuidStr.Contains(@"kuid2"))
			{
				WriteToConsole("\nKUID is incorrect, please make sure you enter the correct format of <kuid:NUMBER:NUMBER> or <kuid2:NUMBER:NUMBER:VERSION>", true, true);
				return;
			}

			if ((m_kuidStr.Count(f => f == ':') == 2) && m_kuidStr.Contains(@"kuid2"))
			{
				WriteToConsole("\nKUID is incorrect, please make sure you enter the correct format of <kuid:NUMBER:NUMBER> or <kuid2:NUMBER:NUMBER:VERSION>", true, true);
				return;
			}

			if ((m_kuidStr.Count(f => f == ':') < 2) || ((m_kuidStr.Count(f => f == ':') > 2) && !m_kuidStr.Contains(@"kuid2")))
			{
				WriteToConsole("\nKUID is incorrect, please make sure you enter the correct format of <kuid:NUMBER:NUMBER> or <kuid2:NUMBER:NUMBER:VERSION>", true, true);
				return;
			}

			// The first part is the number after the first colon, and the second part is the
			// number after the second colon, up to the next colon or the closing '>'. For example,
			// "<kuid:12345:777>" and "<kuid2:12345:777:3>" both give "12345" and "777".
			int index1 = m_kuidStr.IndexOf(':');
			int index2 = m_kuidStr.IndexOf(':', index1 + 1);
			m_kuidPart1 = m_kuidStr.Substring(index1 + 1, index2 - (index1 + 1));
			m_kuidPart2 = m_kuidStr.Substring(index2 + 1, m_kuidStr.IndexOfAny(new char[] { ':', '>' }, index2 + 1) - (index2 + 1));
			
			// int.Parse throws on a non-numeric second part. Compile is outside any try, so the
			// click ends before m_compiling is set and no run starts.
			m_kuidPart2Int = int.Parse(m_kuidPart2);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "generate metadata.txt")
		{

		}
		else if(m_dropdownPrimary.captionText.text.ToLower() == "update config.txt")
		{

		}

		// error checking
		if (string.IsNullOrEmpty(m_directoryStr))
		{
			WriteToConsole("\nDirectory field empty, please provide a directory to parse", true, true);
			return;
		}

		// For example, a source of C:\assets gives C:\assets\output\, and C:\assets\ gives the
		// same. The empty case returned above, so reading the last character is in range.
		m_outputDir = m_directorySource.text;

		string outS = @"\output\";
		if (m_outputDir[(m_outputDir.Length - 1)] == '\\')
		{
			outS = @"output\";
		}
		m_outputDir += outS;

		// Set just before the coroutine starts. It blocks re-entry and makes Update spin the
		// loading icon until ProcessCompile clears it.
		m_compiling = true;
		StartCoroutine(ProcessCompile());
	}

	/// <summary>
	/// While a run is active, the loading icon turns at 400 degrees per second about Z, scaled by
	/// frame time. ProcessCompile resets its rotation at the end.
	/// </summary>
	void Update()
	{
		if (m_compiling)
		{
			if (m_processingIconLoading)
			{
				m_processingIconLoading.Rotate(new Vector3(0.0f, 0.0f, 1.0f), -400.0f * Time.deltaTime);
			}
		}
	}
	#endregion

	#region corountines
	/// <summary>
	/// Runs one pass: shows the loading icon, checks the folder, starts ProcessDirectory and waits
	/// for it. It then writes log.txt, or the preview fallback, and restores the icons. The waits
	/// poll shared flags rather than holding a handle to the child coroutine.
	/// </summary>
	IEnumerator ProcessCompile()
	{
		m_processing = true;
		// Username numbering for ground textures restarts at 1 for every run.
		m_usernameIncNumVal = 1;

		// The STARTED line enters the log buffer before ClearConsole wipes the screen. It is
		// therefore missing on screen but still reaches log.txt, while the help text on screen is
		// cleared.
		WriteToConsole("Processing ...STARTED", false, true);

		ClearConsole();

		if (m_processingIconLoading)
		{
			m_processingIconLoading.gameObject.SetActive(true);
		}

		if (m_processingIconComplete)
		{
			m_processingIconComplete.gameObject.SetActive(false);
		}

		// check if the path exists first
		if (!Directory.Exists(m_directoryStr))
		{
			WriteToConsole("ERROR: Directory doesn't exist", false, true);
			m_compiling = false;
			WriteToConsole("Processing ...DONE", false, true);
			yield break;
		}

		// The preview window is opened only after the folder is known to exist.
		if (m_isPreview)
		{
			InitPreviewWindow();
		}

		// start the process
		StartCoroutine(ProcessDirectory(m_directoryStr));

		// Polls every tenth of a second while the P4 file coroutine is busy. For the other modes
		// the flag is already false.
		while(m_processingFunc)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(1.0f);

		while (m_processing)
		{
			yield return null;
		}

		WriteToConsole("Processing ...DONE", false, true);

		// Disk runs save the console log to m_outputDir. Previews skip it, because CreateDirectory
		// does nothing in preview.
		if (!m_isPreview)
		{
			// write console to output folder
			StartCoroutine(WriteConsoleToFile());
		}
		else
		{
			// In preview, m_output holds only the payload of the last WriteToFile. If that payload
			// is empty after removing spaces and tabs, a hint is shown in the preview window
			// instead. Newlines are kept, so a payload of only newlines counts as non-empty.
			string s = m_output.Replace(" ", string.Empty);
			s = s.Replace("\t", string.Empty);

			if (string.IsNullOrEmpty(s))
			{
				s = "No output to display.\n\nCheck you have entered the correct information and have setup your asset folders correctly as per this applications instructions.";
				WriteToFile(string.Empty, s);
			}
		}

		// reset the output string for file writing
		m_output = string.Empty;

		if (m_processingIconLoading)
		{
			m_processingIconLoading.rotation = Quaternion.identity;
		}
		
		if (m_processingIconLoading)
		{
			m_processingIconLoading.gameObject.SetActive(false);
		}

		if (m_progressBar)
		{
			m_progressBar.gameObject.SetActive(false);
		}

		if (m_processingIconComplete)
		{
			m_processingIconComplete.gameObject.SetActive(true);
		}

		// One frame passes with the completion icon shown before m_compiling clears and new runs
		// are accepted.
		yield return null;

		m_compiling = false;
	}

	/// <summary>
	/// True while ProcessFilesP4PrevKuidRemovalLines runs. ProcessDirectory sets it, that coroutine
	/// or Stop clears it, and ProcessCompile waits on it.
	/// </summary>
	public bool m_processingFunc = false;
	/// <summary>
	/// Dispatches on the primary dropdown caption. Every branch except the P4 file pass runs
	/// synchronously, so m_processing is cleared only after the work is done. An exception ends the
	/// branch and is written to the console, and m_processing is still cleared.
	/// </summary>
	IEnumerator ProcessDirectory(string a_dir)
	{
		try
		{
			if (m_dropdownPrimary.captionText.text.ToLower() == "generate config.txt")
			{
				WriteToConsole("\n\nROOT DIR: " + a_dir, false, true);
				if (m_debug)
				{
					print("parsing ROOT DIR count: " + Directory.GetFiles(a_dir).Length);
				}
				// Once any file in any folder has seeded an asset, this stays true. The warning
				// below therefore appears only when the whole tree produced none.
				bool isFBX = false;
				if (m_dropdownKind.captionText.text.ToLower() == "scenery")
				{
					// Bare file names of the folder being scanned. The scenery worker uses them to
					// find a base file's LOD and season siblings in the same folder.
					List<string> allFilesInDir = new List<string>();

					foreach (string filename in Directory.GetFiles(a_dir))
					{
						string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
						allFilesInDir.Add(filenameExcDir);
						WriteToConsole("File found in directory: " + filenameExcDir, false, true);
					}

					// Each file is offered to the scenery worker. Only base LOD 0 files produce
					// output, and the other files are found through those.
					foreach (string filename in Directory.GetFiles(a_dir))
					{
						bool found = ProcessFilesForConfigSettingsScenery(filename, a_dir, allFilesInDir);

						if (!isFBX)
						{
							isFBX = found;
						}
					}

					// The subfolder list is read after the root pass, so on disk runs it includes
					// the output folders that pass created. Those hold config.txt and
					// thumbnail.jpg, which the scenery worker skips.
					foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
					{
						WriteToConsole("\n\nDIR: " + dir, false, true);
						if (m_debug)
						{
							print("parsing DIR count: " + Directory.GetFiles(dir).Length);
						}

						// The list is refilled per folder, so sibling matching never crosses
						// folders.
						allFilesInDir.Clear();

						foreach (string filename in Directory.GetFiles(dir))
						{
							string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
							allFilesInDir.Add(filenameExcDir);
							WriteToConsole("File found in directory: " + filenameExcDir, false, true);
						}

						foreach (string filename in Directory.GetFiles(dir))
						{
							bool found = ProcessFilesForConfigSettingsScenery(filename, dir, allFilesInDir);

							if (!isFBX)
							{
								isFBX = found;
							}
						}
					}

					if (!isFBX)
					{
						WriteToConsole("\n\nCouldn't find any FBX files with suffix 'lod0n' or greater (meaning lod1n, lod2n, lod3n ...etc). You must use 'lodXn' for your FBX filename suffix.\n\n", false, true);
					}

					CreateDirectory(m_outputDir);
					// The listing holds one line per generated asset: kuid, kind and username
					// separated by tabs. Previews skip the file, but the list is still emptied so
					// the next run starts clean.
					if (!m_isPreview)
					{
						WriteToConsole("kuid listing output to " + m_outputDir, false, true);
						StreamWriter writer = new StreamWriter(m_outputDir + @"\kuidlisting.txt");

						for (int i = 0; i < m_kuidListingOutput.Count; i++)
						{
							string write = m_kuidListingOutput[i].m_kuid + "\t" + m_kuidListingOutput[i].m_kind + "\t" + m_kuidListingOutput[i].m_username;
							writer.WriteLine(write);
						}
						
						writer.Close();
					}
					m_kuidListingOutput.Clear();
				}
				else if(m_dropdownKind.captionText.text.ToLower() == "groundtexture")
				{
					bool isGround = false;

					List<string> allFilesInDir = new List<string>();

					foreach (string filename in Directory.GetFiles(a_dir))
					{
						string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
						allFilesInDir.Add(filenameExcDir);
						WriteToConsole("File found in directory: " + filenameExcDir, false, true);
					}

					// The root folder is handled first, then each subfolder as its own asset. A
					// folder whose images carry no keyword is reported and uses no KUID.
					isGround = ProcessFilesForConfigSettingsGroundTextures(a_dir, allFilesInDir);
					
					foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
					{
						WriteToConsole("\n\nDIR: " + dir, false, true);
						if (m_debug)
						{
							print("parsing DIR count: " + Directory.GetFiles(dir).Length);
						}

						allFilesInDir.Clear();

						foreach (string filename in Directory.GetFiles(dir))
						{
							string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
							allFilesInDir.Add(filenameExcDir);
							WriteToConsole("File found in directory: " + filenameExcDir, false, true);
						}

						isGround = ProcessFilesForConfigSettingsGroundTextures(dir, allFilesInDir);
					}

					CreateDirectory(m_outputDir);
					if (!m_isPreview)
					{
						WriteToConsole("kuid listing output to " + m_outputDir, false, true);
						StreamWriter writer = new StreamWriter(m_outputDir + @"\kuidlisting.txt");

						for (int i = 0; i < m_kuidListingOutput.Count; i++)
						{
							string write = m_kuidListingOutput[i].m_kuid + "\t" + m_kuidListingOutput[i].m_kind + "\t" + m_kuidListingOutput[i].m_username;
							writer.WriteLine(write);
						}

						writer.Close();
					}
					m_kuidListingOutput.Clear();
				}
				else if (m_dropdownKind.captionText.text.ToLower() == "mesh")
				{
					// The mesh kind builds a single asset from the whole tree. Its worker gathers
					// the subfolders and writes the listing itself.
					ProcessFilesForConfigSettingsMesh(a_dir);
				}
			}
			else if (m_dropdownPrimary.captionText.text.ToLower() == "generate metadata.txt")
			{
				bool isFBX = false;
				WriteToConsole("\n\nROOT DIR: " + a_dir, false, true);
				if (m_debug)
				{
					print("parsing ROOT DIR count: " + Directory.GetFiles(a_dir).Length);
				}
				// Each .fbx in the tree can get its own material metadata file in an output
				// subfolder of its folder.
				foreach (string filename in Directory.GetFiles(a_dir))
				{
					isFBX = ProcessFilesForMetadataSettings(filename, a_dir);
				}

				foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
				{
					WriteToConsole("\n\nDIR: " + dir, false, true);
					if (m_debug)
					{
						print("parsing DIR count: " + Directory.GetFiles(dir).Length);
					}
					foreach (string filename in Directory.GetFiles(dir))
					{
						isFBX = ProcessFilesForMetadataSettings(filename, dir);
					}
				}
			}
			else if (m_dropdownPrimary.captionText.text.ToLower() == "generate texture.txt")
			{
				WriteToConsole("\n\nROOT DIR: " + a_dir, false, true);
				if (m_debug)
				{
					print("parsing ROOT DIR count: " + Directory.GetFiles(a_dir).Length);
				}
				// Each image in the tree gets a .texture.txt written beside it.
				foreach (string filename in Directory.GetFiles(a_dir))
				{
					ProcessFilesForTextureSettings(filename, a_dir);
				}

				foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
				{
					WriteToConsole("\n\nDIR: " + dir, false, true);
					if (m_debug)
					{
						print("parsing DIR count: " + Directory.GetFiles(dir).Length);
					}
					foreach (string filename in Directory.GetFiles(dir))
					{
						ProcessFilesForTextureSettings(filename, dir);
					}
				}
			}
			else if (m_dropdownPrimary.captionText.text.ToLower() == "update config.txt")
			{
				WriteToConsole("\n\nROOT DIR: " + a_dir, false, true);
				if (m_debug)
				{
					print("parsing ROOT DIR count: " + Directory.GetFiles(a_dir).Length);
				}
				// Each file whose path contains config.txt is checked and possibly rewritten in
				// place.
				foreach (string filename in Directory.GetFiles(a_dir))
				{
					ProcessFilesUpdateConfigs(filename, a_dir);
				}

				foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
				{
					WriteToConsole("\n\nDIR: " + dir, false, true);
					if (m_debug)
					{
						print("parsing DIR count: " + Directory.GetFiles(dir).Length);
					}
					foreach (string filename in Directory.GetFiles(dir))
					{
						ProcessFilesUpdateConfigs(filename, dir);
					}
				}
			}
			else if (m_dropdownPrimary.captionText.text.ToLower() == "p4 tools")
			{
				// The 'folders' option runs the synchronous finder. The 'files' option starts the
				// incremental coroutine only when one is not already running, and ProcessCompile
				// waits for it through m_processingFunc.
				if (m_dropdownInternal.captionText.text.ToLower().Contains("folders"))
				{
					// find source
					ProcessFilesP4FindObsoleteAssets(a_dir);
				}
				else if(m_dropdownInternal.captionText.text.ToLower().Contains("files") && !m_processingFunc)
				{
					// previous kuid source removals
					m_processingFunc = true;
					StartCoroutine(ProcessFilesP4PrevKuidRemovalLines(a_dir));
				}
			}
			else if (m_dropdownPrimary.captionText.text.ToLower() == "files manipulation")
			{
				// The caption picks between copying .fbx and .im files into two folders and
				// deleting files by name.
				if (m_dropdownFBXManipulation.captionText.text.ToLower() == "split .fbx into 2 folders")
				{
					ProcessFilesFBXManipulationSplit(a_dir);
				}
				else if (m_dropdownFBXManipulation.captionText.text.ToLower() == "delete files")
				{
					ProcessFilesDeleteFiles(a_dir);
				}
			}
			else if(m_dropdownPrimary.captionText.text.ToLower() == "kuid manipulation")
			{
				if (m_dropdownKUIDManipulation.captionText.text.ToLower() == "export kuids not in both lists")
				{
					// a_dir is used only as the folder for the result file, since both lists come
					// from input fields.
					ProcessFilesKUIDManipulationNotInBothLists(a_dir);
				}
			}
		}
		catch (Exception e)
		{
			// An exception from a worker, such as a non-numeric field value, ends the current
			// branch. Files already written stay written.
			WriteToConsole("ERROR: " + e.Message, false, true);
			// The next run's listing must not take this run's entries.
			m_kuidListingOutput.Clear();
		}

		// Cleared on both the normal and the exception path, so ProcessCompile stops waiting.
		m_processing = false;

		yield return null;
	}
	#endregion

	#region processes
	/// <summary>
	/// Builds one ground-texture config.txt for a folder from the image names in it, by keyword.
	/// albedo, normal and parameter choose the slot, detail chooses the detail slot, and winter or
	/// snow move an image into seasonal variant 1 or 2. Returns false, writing nothing and using no
	/// KUID, when no image name carries a keyword.
	/// </summary>
	bool ProcessFilesForConfigSettingsGroundTextures(string dir, List<string> a_allFilesInDir)
	{
		// check to make sure we have at least one texture
		bool hasTexture = false;
		// An image counts here when its name holds albedo, normal, diffuse or parameter. The scan
		// stops at the first such image.
		for (int i = 0; i < a_allFilesInDir.Count; i++)
		{
			string filename = a_allFilesInDir[i];

			// Extensions are matched anywhere in the name, not only at its end. This extension
			// test is repeated before each later loop.
			string extension = string.Empty;
			if (filename.ToLower().Contains(@".tga"))
			{
				extension = @".tga";
			}
			else if (filename.ToLower().Contains(@".bmp"))
			{
				extension = @".bmp";
			}
			else if (filename.ToLower().Contains(@".jpg"))
			{
				extension = @".jpg";
			}
			else if (filename.ToLower().Contains(@".jpeg"))
			{
				extension = @".jpeg";
			}
			else if (filename.ToLower().Contains(@".png"))
			{
				extension = @".png";
			}

			if (!string.IsNullOrEmpty(extension))
			{
				if (filename.ToLower().Contains("albedo") || filename.ToLower().Contains("normal") || filename.ToLower().Contains("diffuse") || filename.ToLower().Contains("parameter"))
				{
					hasTexture = true;
					break;
				}
			}
		}

		if (!hasTexture)
		{
			WriteToConsole("\n\nCouldn't find any correctly named texture files. Make sure the following filenames exists for your texture files:", false, true);
			WriteToConsole("Albedo textures contain the word 'albedo'", false, true);
			WriteToConsole("Normal textures contain the word 'normal'", false, true);
			WriteToConsole("Parameter textures contain the word 'parameter'", false, true);
			WriteToConsole("Other keywords to use in your filename are 'detail' for detail maps (albedo and normal), 'snow' for seasonal snowline textures and 'winter' for seasonal winter textures.", false, true);
			WriteToConsole("You can combine keywords into the one filename, for example 'name_normal_detail.tga' for a normal map detail texture\n\n", false, true);

			return false;
		}
		else
		{
			if (m_debug)
			{
				print("parsing dir: " + dir);
			}

			// master var to write out rest of file
			string output = string.Empty;

			// user input vars
			WriteToConsole("ground texture dir: " + dir, false, true);
			WriteToConsole("files found: " + a_allFilesInDir.Count, false, true);

			// An empty version field gives a plain <kuid:A:B>. A version above zero switches to
			// kuid2 form: part 1 12345, counter 777 and version 2 give <kuid2:12345:777:2>. A
			// non-numeric version makes int.Parse throw into ProcessDirectory's catch.
			int versionNumInt = 0;

			if (!string.IsNullOrEmpty(m_kuidVersionNum.text))
			{
				versionNumInt = int.Parse(m_kuidVersionNum.text);
			}

			string startBracket = "<kuid:";
			string endBracket = ">";

			if (versionNumInt > 0)
			{
				startBracket = "<kuid2:";
				endBracket = ":" + versionNumInt + ">";
			}

			string kuid = startBracket + m_kuidPart1 + ":" + m_kuidPart2Int.ToString() + endBracket;
			KuidListingObj kuidListing = new KuidListingObj();

			output += "\n";
			output += "kuid\t\t" + kuid + "\n";
			WriteToConsole("write kuid: " + kuid, false, true);

			string username = m_username.text;

			// With the toggle on, folders get 'name 1', 'name 2' and so on, in the order they are
			// processed, root first.
			if (m_usernameIncNum.isOn)
			{
				username = m_username.text + " " + m_usernameIncNumVal;
			}

			output += "username\t\t\"" + username + "\"\n";
			WriteToConsole("write username: " + username, false, true);
			kuidListing.m_kuid = kuid;
			kuidListing.m_username = username;
			kuidListing.m_kind = m_dropdownKind.captionText.text.ToLower();
			// The listing entry is recorded before the file is written, so it appears in
			// kuidlisting.txt even in a run where a later step fails.
			m_kuidListingOutput.Add(kuidListing);
			// increase the username icrnum value;
			m_usernameIncNumVal++;

			output += "kind\t\t\"" + m_dropdownKind.captionText.text.ToLower() + "\"\n";
			WriteToConsole("kind: " + m_dropdownKind.captionText.text.ToLower(), false, true);

			output += "trainz-build\t\t\"" + m_trainzBuild + "\"\n";
			WriteToConsole("trainz-build: " + m_trainzBuild, false, true);

			output += "\n";

			bool hasAlbedo = false;
			bool hasAlbedoWinter = false;
			bool hasAlbedoSnow = false;
			bool hasAlbedoDetail = false;
			bool hasAlbedoDetailWinter = false;
			bool hasAlbedoDetailSnow = false;
			bool hasNormal = false;
			bool hasNormalWinter = false;
			bool hasNormalSnow = false;
			bool hasNormalDetail = false;
			bool hasNormalDetailWinter = false;
			bool hasNormalDetailSnow = false;
			bool hasParameter = false;
			bool hasParameterWinter = false;
			bool hasParameterSnow = false;

			// Sets one flag per image, testing the most specific keyword mix first, so
			// 'rock_albedo_detail_winter' sets only the detail-winter flag. The flags decide which
			// seasonal variants exist and which base images they fall back to.
			for (int i = 0; i < a_allFilesInDir.Count; i++)
			{
				string filename = a_allFilesInDir[i];

				string extension = string.Empty;
				if (filename.ToLower().Contains(@".tga"))
				{
					extension = @".tga";
				}
				else if (filename.ToLower().Contains(@".bmp"))
				{
					extension = @".bmp";
				}
				else if (filename.ToLower().Contains(@".jpg"))
				{
					extension = @".jpg";
				}
				else if (filename.ToLower().Contains(@".jpeg"))
				{
					extension = @".jpeg";
				}
				else if (filename.ToLower().Contains(@".png"))
				{
					extension = @".png";
				}

				if (string.IsNullOrEmpty(extension))
				{
					continue;
				}

				if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("winter"))
				{
					hasAlbedoDetailWinter = true;
				}
				else if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("snow"))
				{
					hasAlbedoDetailSnow = true;
				}
				else if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail"))
				{
					hasAlbedoDetail = true;
				}
				else if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("winter"))
				{
					hasAlbedoWinter = true;
				}
				else if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("snow"))
				{
					hasAlbedoSnow = true;
				}
				else if (filename.ToLower().Contains("albedo"))
				{
					hasAlbedo = true;
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("winter"))
				{
					hasNormalDetailWinter = true;
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("snow"))
				{
					hasNormalDetailSnow = true;
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail"))
				{
					hasNormalDetail = true;
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("winter"))
				{
					hasNormalWinter = true;
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("snow"))
				{
					hasNormalSnow = true;
				}
				else if (filename.ToLower().Contains("normal"))
				{
					hasNormal = true;
				}
				else if (filename.ToLower().Contains("parameter") && filename.ToLower().Contains("winter"))
				{
					hasParameterWinter = true;
				}
				else if (filename.ToLower().Contains("parameter") && filename.ToLower().Contains("snow"))
				{
					hasParameterSnow = true;
				}
				else if (filename.ToLower().Contains("parameter"))
				{
					hasParameter = true;
				}
			}

			for (int i = 0; i < a_allFilesInDir.Count; i++)
			{
				string filename = a_allFilesInDir[i];

				string extension = string.Empty;
				if (filename.ToLower().Contains(@".tga"))
				{
					extension = @".tga";
				}
				else if (filename.ToLower().Contains(@".bmp"))
				{
					extension = @".bmp";
				}
				else if (filename.ToLower().Contains(@".jpg"))
				{
					extension = @".jpg";
				}
				else if (filename.ToLower().Contains(@".jpeg"))
				{
					extension = @".jpeg";
				}
				else if (filename.ToLower().Contains(@".png"))
				{
					extension = @".png";
				}

				if (string.IsNullOrEmpty(extension))
				{
					continue;
				}

				// Seasonal images are left out of the root tags and out of variant 0.
				if (filename.ToLower().Contains("winter") || filename.ToLower().Contains("snow"))
				{
					continue;
				}

				// The image extension is swapped for .texture, the name the tags reference. For
				// example, rock_albedo.tga becomes rock_albedo.texture.
				filename = filename.Replace(@".tga", @".texture");
				filename = filename.Replace(@".bmp", @".texture");
				filename = filename.Replace(@".jpg", @".texture");
				filename = filename.Replace(@".jpeg", @".texture");
				filename = filename.Replace(@".png", @".texture");
				WriteToConsole("attempting to write textures in root of config.txt: " + filename, false, true);

				// Root tags: non-detail albedo images become texture lines and non-detail normal
				// images become normal-texture lines. Several matching images give several lines.
				if (filename.ToLower().Contains("albedo") && !filename.ToLower().Contains("detail"))
				{
					output += "texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"albedo\" so write -> texture: " + filename, false, true);
				}
				else if (filename.ToLower().Contains("normal") && !filename.ToLower().Contains("detail"))
				{
					output += "normal-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"normal\" so write -> normal-texture: " + filename, false, true);
				}
			}

			output += "\n";

			// Variant 0 is the base set. It lists detail and non-detail albedo, normal and
			// parameter images that carry no season keyword.
			output += "texture-variants\n";
			WriteToConsole("writing \"texture-variants container\"", false, true);
			output += "{\n";

			output += "\t\t0\n";
			output += "\t\t{\n";

			for (int i = 0; i < a_allFilesInDir.Count; i++)
			{
				string filename = a_allFilesInDir[i];

				string extension = string.Empty;
				if (filename.ToLower().Contains(@".tga"))
				{
					extension = @".tga";
				}
				else if (filename.ToLower().Contains(@".bmp"))
				{
					extension = @".bmp";
				}
				else if (filename.ToLower().Contains(@".jpg"))
				{
					extension = @".jpg";
				}
				else if (filename.ToLower().Contains(@".jpeg"))
				{
					extension = @".jpeg";
				}
				else if (filename.ToLower().Contains(@".png"))
				{
					extension = @".png";
				}

				if (string.IsNullOrEmpty(extension))
				{
					continue;
				}

				if (filename.ToLower().Contains("winter") || filename.ToLower().Contains("snow"))
				{
					continue;
				}

				filename = filename.Replace(@".tga", @".texture");
				filename = filename.Replace(@".bmp", @".texture");
				filename = filename.Replace(@".jpg", @".texture");
				filename = filename.Replace(@".jpeg", @".texture");
				filename = filename.Replace(@".png", @".texture");
				WriteToConsole("attempting to write textures in container 0 of config.txt: " + filename, false, true);

				// albedo is tested before normal, so a name holding both words fills an albedo
				// slot.
				if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail"))
				{
					output += "\t\t\talbedo-detail-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"albedo\" and \"detail\" so write -> albedo-detail-texture: " + filename, false, true);
				}
				else if (filename.ToLower().Contains("albedo"))
				{
					output += "\t\t\tdiffuse-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"albedo\" so write -> diffuse-texture: " + filename, false, true);
				}
				else if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail"))
				{
					output += "\t\t\tnormal-detail-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"normal\" and \"detail\" so write -> normal-detail-texture: " + filename, false, true);
				}
				else if (filename.ToLower().Contains("normal"))
				{
					output += "\t\t\tnormal-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"normal\" so write -> normal-texture: " + filename, false, true);
				}
				else if (filename.ToLower().Contains("parameter"))
				{
					output += "\t\t\tparameters-texture\t\t\"" + filename + "\"\n";
					WriteToConsole("Contains \"parameter\" so write -> parameters-texture: " + filename, false, true);
				}
			}

			// The detail texture scale is copied as typed into each variant when the field is set.
			if (!string.IsNullOrEmpty(m_detailTextureScale.text))
			{
				output += "\t\t\tdetailtexturescale\t\t" + m_detailTextureScale.text + "\n";
			}

			output += "\t\t}\n";

			// Variant 1 exists only when some image carries 'winter'. Its slots take the winter
			// image where one exists and otherwise fall back to the base image.
			bool hasContainer1 = false;
			if (hasAlbedoWinter || hasAlbedoDetailWinter || hasNormalWinter || hasNormalDetailWinter || hasParameterWinter)
			{
				hasContainer1 = true;
			}

			WriteToConsole("checking seasonal ... \"winter\" strings", false, true);

			if (hasContainer1)
			{
				output += "\t\t1\n";
				output += "\t\t{\n";

				for (int i = 0; i < a_allFilesInDir.Count; i++)
				{
					string filename = a_allFilesInDir[i];

					string extension = string.Empty;
					if (filename.ToLower().Contains(@".tga"))
					{
						extension = @".tga";
					}
					else if (filename.ToLower().Contains(@".bmp"))
					{
						extension = @".bmp";
					}
					else if (filename.ToLower().Contains(@".jpg"))
					{
						extension = @".jpg";
					}
					else if (filename.ToLower().Contains(@".jpeg"))
					{
						extension = @".jpeg";
					}
					else if (filename.ToLower().Contains(@".png"))
					{
						extension = @".png";
					}

					if (string.IsNullOrEmpty(extension))
					{
						continue;
					}

					filename = filename.Replace(@".tga", @".texture");
					filename = filename.Replace(@".bmp", @".texture");
					filename = filename.Replace(@".jpg", @".texture");
					filename = filename.Replace(@".jpeg", @".texture");
					filename = filename.Replace(@".png", @".texture");
					WriteToConsole("attempting to write textures in container 2 of config.txt: " + filename, false, true);

					// The detail slot here is filled only by a winter detail image. Base detail
					// images are not carried into this variant.
					if (hasAlbedoDetailWinter && filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("winter"))
					{
						output += "\t\t\talbedo-detail-texture\t\t\"" + filename + "\"\n";
						WriteToConsole("Contains \"albedo\" and \"detail\" and \"winter\" so write -> albedo-detail-texture: " + filename, false, true);
					}

					// If there is no winter albedo, the default albedo is written as this
					// container's diffuse texture. Detail and snow files never are.
					if (hasAlbedoWinter)
					{
						if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("winter") && !filename.ToLower().Contains("detail"))
						{
							output += "\t\t\tdiffuse-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"albedo\" and \"winter\" so write -> diffuse-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("albedo") && !filename.ToLower().Contains("detail") && !filename.ToLower().Contains("snow"))
						{
							output += "\t\t\tdiffuse-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"albedo\" so write -> diffuse-texture: " + filename, false, true);
						}
					}

					if (hasNormalDetailWinter && filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("winter"))
					{
						output += "\t\t\tnormal-detail-texture\t\t\"" + filename + "\"\n";
						WriteToConsole("Contains \"normal\" and \"detail\" and \"winter\" so write -> normal-detail-texture: " + filename, false, true);
					}

					// Normal and parameter slots use the same winter-or-base fallback as the
					// albedo slot above.
					if (hasNormalWinter)
					{
						if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("winter") && !filename.ToLower().Contains("detail"))
						{
							output += "\t\t\tnormal-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"normal\" and \"winter\" so write -> normal-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("normal") && !filename.ToLower().Contains("detail") && !filename.ToLower().Contains("snow"))
						{
							output += "\t\t\tnormal-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"normal\" so write -> normal-texture: " + filename, false, true);
						}
					}

					if (hasParameterWinter)
					{
						if (filename.ToLower().Contains("parameter") && filename.ToLower().Contains("winter"))
						{
							output += "\t\t\tparameters-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"parameter\" and \"winter\" so write -> parameters-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("parameter") && !filename.ToLower().Contains("snow"))
						{
							output += "\t\t\tparameters-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"parameter\" so write -> parameters-texture: " + filename, false, true);
						}
					}
				}

				if (!string.IsNullOrEmpty(m_detailTextureScale.text))
				{
					output += "\t\t\tdetailtexturescale\t\t" + m_detailTextureScale.text + "\n";
				}

				output += "\t\t}\n";
			}

			// Variant 2 mirrors variant 1 with snow in place of winter, and it exists only when
			// some image carries 'snow'.
			bool hasContainer2 = false;
			if (hasAlbedoSnow || hasAlbedoDetailSnow || hasNormalSnow || hasNormalDetailSnow || hasParameterSnow)
			{
				hasContainer2 = true;
			}

			WriteToConsole("checking seasonal ... \"snow\" strings", false, true);

			if (hasContainer2)
			{
				output += "\t\t2\n";
				output += "\t\t{\n";

				for (int i = 0; i < a_allFilesInDir.Count; i++)
				{
					string filename = a_allFilesInDir[i];

					string extension = string.Empty;
					if (filename.ToLower().Contains(@".tga"))
					{
						extension = @".tga";
					}
					else if (filename.ToLower().Contains(@".bmp"))
					{
						extension = @".bmp";
					}
					else if (filename.ToLower().Contains(@".jpg"))
					{
						extension = @".jpg";
					}
					else if (filename.ToLower().Contains(@".jpeg"))
					{
						extension = @".jpeg";
					}
					else if (filename.ToLower().Contains(@".png"))
					{
						extension = @".png";
					}

					if (string.IsNullOrEmpty(extension))
					{
						continue;
					}

					filename = filename.Replace(@".tga", @".texture");
					filename = filename.Replace(@".bmp", @".texture");
					filename = filename.Replace(@".jpg", @".texture");
					filename = filename.Replace(@".jpeg", @".texture");
					filename = filename.Replace(@".png", @".texture");
					WriteToConsole("attempting to write textures in container 3 of config.txt: " + filename, false, true);

					if (hasAlbedoDetailSnow && filename.ToLower().Contains("albedo") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("snow"))
					{
						output += "\t\t\talbedo-detail-texture\t\t\"" + filename + "\"\n";
						WriteToConsole("Contains \"albedo\" and \"detail\" and \"snow\" so write -> albedo-detail-texture: " + filename, false, true);
					}

					// A snow albedo is used if one exists. Otherwise the base albedo is used,
					// skipping detail and winter images, and normal and parameter slots follow the
					// same rule.
					if (hasAlbedoSnow)
					{
						if (filename.ToLower().Contains("albedo") && filename.ToLower().Contains("snow") && !filename.ToLower().Contains("detail"))
						{
							output += "\t\t\tdiffuse-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"albedo\" and \"detail\" and \"winter\" so write -> diffuse-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("albedo") && !filename.ToLower().Contains("detail") && !filename.ToLower().Contains("winter"))
						{
							output += "\t\t\tdiffuse-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"albedo\" so write -> diffuse-texture: " + filename, false, true);
						}
					}

					if (hasNormalDetailSnow && filename.ToLower().Contains("normal") && filename.ToLower().Contains("detail") && filename.ToLower().Contains("snow"))
					{
						output += "\t\t\tnormal-detail-texture\t\t\"" + filename + "\"\n";
						WriteToConsole("Contains \"normal\" and \"detail\" and \"snow\" so write -> normal-detail-texture: " + filename, false, true);
					}

					if (hasNormalSnow)
					{
						if (filename.ToLower().Contains("normal") && filename.ToLower().Contains("snow") && !filename.ToLower().Contains("detail"))
						{
							output += "\t\t\tnormal-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"normal\" and \"snow\" so write -> normal-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("normal") && !filename.ToLower().Contains("detail") && !filename.ToLower().Contains("winter"))
						{
							output += "\t\t\tnormal-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"normal\" so write -> normal-texture: " + filename, false, true);
						}
					}

					if (hasParameterSnow)
					{
						if (filename.ToLower().Contains("parameter") && filename.ToLower().Contains("snow"))
						{
							output += "\t\t\tparameters-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"parameter\" and \"snow\" so write -> tparameters-texture: " + filename, false, true);
						}
					}
					else
					{
						if (filename.ToLower().Contains("parameter") && !filename.ToLower().Contains("winter"))
						{
							output += "\t\t\tparameters-texture\t\t\"" + filename + "\"\n";
							WriteToConsole("Contains \"parameter\" so write -> tparameters-texture: " + filename, false, true);
						}
					}
				}

				if (!string.IsNullOrEmpty(m_detailTextureScale.text))
				{
					output += "\t\t\tdetailtexturescale\t\t" + m_detailTextureScale.text + "\n";
				}

				output += "\t\t}\n";
			}

			output += "}\n";

			output += "\n";

			// Only the winter and snow flags are passed, so the selector can output season 1 in
			// the winter range and 2 above the snow line. See SeasonalContainer for the ranges.
			output += SeasonalContainer(hasContainer1, hasContainer2);

			// An empty category field falls back to GL. Era, region, author and licence are fixed
			// text.
			if (!string.IsNullOrEmpty(m_categoryClass.text))
			{
				output += "category-class\t\t\"" + m_categoryClass.text + "\"\n";
				WriteToConsole("writing category-class: " + m_categoryClass.text, false, true);
			}
			else
			{
				output += "category-class\t\t\"GL\"\n";
				WriteToConsole("writing category-class: GL", false, true);
			}

			output += "category-era\t\t\"2010s;2020s\"\n";
			WriteToConsole("writing category-era: 2010s;2020s", false, true);

			output += "category-region\t\t\"AU\"\n";
			WriteToConsole("writing category-region: AU", false, true);

			output += "description\t\t\"" + m_description.text + "\"\n";
			WriteToConsole("writing description: " + m_description.text, false, true);

			output += "author\t\t\"ZALRITRA Games\"\n";
			WriteToConsole("writing author: ZALRITRA Games", false, true);

			output += "license\t\t\"This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.\"\n";
			WriteToConsole("writing license: This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.", false, true);

			output += "\n";

			output += "\n";

			output += "thumbnails\n";
			WriteToConsole("writing thumbnails", false, true);

			output += "{\n";
			output += "\t\t0\n";
			output += "\t\t{\n";
			output += "\t\t\timage\t\t\"thumbnail.jpg\"\n";
			output += "\t\t\twidth\t\t240\n";
			output += "\t\t\theight\t\t180\n";
			output += "\t\t}\n";
			output += "}\n";

			output += "\n";

			output += "\n";

			output += "kuid-table\n";
			WriteToConsole("writing kuid-table", false, true);

			output += "{\n";
			output += "}\n";

			// prepare for the next kuid
			m_kuidPart2Int++;

			// The counter was raised just before this line. With a starting KUID ending in 777,
			// the root folder gets 777 and the next folder with textures gets 778.
			WriteToConsole("Finished parsing " + dir, false, true);

			// write to new file
			WriteToConsole("Writing new file for " + dir, false, true);

			// The config.txt goes into the texture folder itself, beside the images. It replaces
			// any existing one unless that file is read-only.
			string outputDir = dir + @"\";
			CreateDirectory(outputDir);
			WriteToFile(outputDir + @"\config.txt", output);
			// A folder keeps its own thumbnail.jpg. Only a folder without one gets the root's.
			CreateThumbnail(File.Exists(dir + @"\thumbnail.jpg") ? dir : m_directoryStr, @"thumbnail.jpg", outputDir);

			WriteToConsole("Finished " + dir, false, true);

			return true;
		}
	}

	/// <summary>
	/// Handles one file of a folder. Only a .fbx or .im whose name holds 'lod0n' with no season
	/// letter after it seeds an asset. Its LOD and season siblings are gathered from
	/// a_allFilesInDir, each becomes one mesh-table container, and the asset's config.txt goes to
	/// its own output folder. Returns true only when an asset was built.
	/// </summary>
	bool ProcessFilesForConfigSettingsScenery(string filename, string dir, List<string> a_allFilesInDir)
	{
		if (m_debug)
		{
			print("parsing filename: " + filename);
		}

		string output = string.Empty;

		bool isFBX = false;
		if (filename.ToLower().Contains(@".fbx") || filename.ToLower().Contains(@".im"))
		{
			// 'lod0nw', 'lod0ns', 'lod0nr' and 'lod0na' are excluded so that seasonal LOD 0 files
			// join the plain file's asset instead of seeding their own.
			if (!filename.ToLower().Contains(@"lod0nw") && !filename.ToLower().Contains(@"lod0ns") && !filename.ToLower().Contains(@"lod0nr") && !filename.ToLower().Contains(@"lod0na") && filename.ToLower().Contains(@"lod0n"))
			{
				isFBX = true;

				KuidListingObj kuidListing = new KuidListingObj();

				// Cuts the extension, then the folder: C:\x\OakTree_lod0n.fbx gives OakTree_lod0n.
				string filenameExcludeExt = filename.Substring(0, filename.LastIndexOf("."));
				filenameExcludeExt = filenameExcludeExt.Substring(filenameExcludeExt.LastIndexOf(Path.DirectorySeparatorChar) + 1);

				string filenameExcludeIDAndLODStr = filenameExcludeExt;
				// Dropping the last two characters gives the prefix OakTree_lod. It matches
				// OakTree_lod1n, OakTree_lod0ns and the base file itself.
				filenameExcludeIDAndLODStr = filenameExcludeIDAndLODStr.Substring(0, filenameExcludeIDAndLODStr.Length - 2);

				// Removing lod0n leaves OakTree_, whose length later splits each sibling name into
				// base and LOD suffix. Removing the underscores gives OakTree.
				string userNameStr = System.Text.RegularExpressions.Regex.Replace(filenameExcludeExt, "lod0n", string.Empty, RegexOptions.IgnoreCase);

				string userName = userNameStr.Replace("_", string.Empty);

				// Inserts a space after a lowercase or other non-capital before a capital, before
				// the last capital of a capital run that precedes lowercase, and between a letter
				// and a following non-letter. For example, OakTree01 becomes Oak Tree 01.
				System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("(?<=[A-Z])(?=[A-Z][a-z]) | (?<=[^A-Z])(?=[A-Z]) | (?<=[A-Za-z])(?=[^A-Za-z])",
				System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);

				userName = rgx.Replace(userName, " ");

				List<string> filenameLOD = new List<string>();

				for (int i = 0; i < a_allFilesInDir.Count; i++)
				{
					string nameStr = a_allFilesInDir[i];

					WriteToConsole("lodFilename check: " + nameStr, false, true);
					if (nameStr.ToLower().Contains(@".fbx") || nameStr.ToLower().Contains(@".im"))
					{
						// Siblings must be .fbx or .im and start with the prefix, ignoring case.
						if (nameStr.ToLower().Contains(filenameExcludeIDAndLODStr.ToLower()) && nameStr.Length >= filenameExcludeIDAndLODStr.Length && nameStr.ToLower().Substring(0, filenameExcludeIDAndLODStr.Length) == filenameExcludeIDAndLODStr.ToLower())
						{
							filenameLOD.Add(nameStr);
						}
					}
				}

				WriteToConsole("numOfLODs: " + filenameLOD.Count, false, true);
				WriteToConsole("username: " + userName, false, true);

				int versionNumInt = 0;

				if (!string.IsNullOrEmpty(m_kuidVersionNum.text))
				{
					versionNumInt = int.Parse(m_kuidVersionNum.text);
				}

				string startBracket = "<kuid:";
				string endBracket = ">";

				if (versionNumInt > 0)
				{
					startBracket = "<kuid2:";
					endBracket = ":" + versionNumInt + ">";
				}

				// Same KUID rule as the other generators: kuid2 form with the version when the
				// version field is above zero.
				string kuid = startBracket + m_kuidPart1 + ":" + m_kuidPart2Int.ToString() + endBracket;
				// The username is the spaced base name between the optional prefix and suffix
				// fields.
				string username = m_usernamePrefix.text + userName + m_usernameSuffix.text;
				kuidListing.m_kuid = kuid;
				kuidListing.m_username = username;
				kuidListing.m_kind = m_dropdownKind.captionText.text.ToLower();
				m_kuidListingOutput.Add(kuidListing);

				output += "\n";

				output += "kuid\t\t" + kuid + "\n";
				WriteToConsole("writing kuid: " + kuid, false, true);

				output += "username\t\t\"" + username + "\"\n";
				WriteToConsole("writing username: " + username, false, true);

				output += "kind\t\t\"" + m_dropdownKind.captionText.text.ToLower() + "\"\n";
				WriteToConsole("writing kind: " + m_dropdownKind.captionText.text.ToLower(), false, true);

				output += "trainz-build\t\t\"" + m_trainzBuild + "\"\n";
				WriteToConsole("writing trainz-build: " + m_trainzBuild, false, true);

				if (!string.IsNullOrEmpty(m_rotYZRangeMin.text) && !string.IsNullOrEmpty(m_rotYZRangeMax.text))
				{
					output += "rotate-yz-range\t\t" + m_rotYZRangeMin.text + "," + m_rotYZRangeMax.text + "\n";
					WriteToConsole("writing rotate-yz-range: " + m_rotYZRangeMin.text + "," + m_rotYZRangeMax.text, false, true);
				}

				output += "\n";

				output += "\n";

				output += "mesh-table\n";
				output += "{\n";

				// The hide-in-winter and hide-above-snowline toggles turn on the winter and snow
				// branches of the season selector even without seasonal meshes.
				bool hasWinter = false;
				if (m_hideAssetInWinter.isOn)
				{
					hasWinter = true;
				}

				bool hasSnow = false;
				bool hasWinterSnow = false;
				bool hasAutumn = false;
				bool hasSpring = false;
				bool hasAutumnSnow = false;
				bool hasSpringSnow = false;
				if (m_hideAssetAboveSnowline.isOn)
				{
					hasSnow = true;
				}

				int highestLODLevel = 0;
				for (int i = 0; i < filenameLOD.Count; i++)
				{
					string nameStr = filenameLOD[i];

					WriteToConsole("lodFilename: " + nameStr, false, true);
					nameStr = nameStr.Substring(0, nameStr.LastIndexOf("."));

					// For OakTree_lod1ns.fbx, nameStr is OakTree_lod1ns. Stripping digits gives
					// OakTree_lodns for the season tests. lodStr is lod1ns after the OakTree_
					// base, and its digits give LOD 1.
					string nameStrWithoutNumberAndLow = Regex.Replace(nameStr, "[0-9]{2,}", string.Empty);
					nameStrWithoutNumberAndLow = Regex.Replace(nameStrWithoutNumberAndLow, "[0-9]", string.Empty);

					string lodStr = nameStr.Substring(userNameStr.Length, (nameStr.Length - userNameStr.Length));
					WriteToConsole("lodStr: " + lodStr, false, true);

					// Only lodStr's digits are read, so digits in the base name do not change the
					// LOD level.
					Regex r = new Regex("[^\\d]");
					string lodNumStr = r.Replace(lodStr, string.Empty);
					WriteToConsole("lodNum: " + lodNumStr, false, true);

					if ((int.Parse(lodNumStr) + 1) > highestLODLevel)
					{
						highestLODLevel = int.Parse(lodNumStr) + 1;
					}

					// Each container is named after the sibling's LOD suffix, such as lod1ns.
					output += "\t" + lodStr + "\n";
					output += "\t{\n";
					WriteToConsole("writing lod continer: " + lodStr, false, true);

					if (m_kuidMeshAssetEnabled)
					{
						output += "\t\tmesh-asset\t\t" + m_kuidMeshAssetStr + "\n";
						WriteToConsole("writing mesh-asset: " + m_kuidMeshAssetStr, false, true);
					}

					// A sibling with .im in its name is referenced as .im. Any other is referenced
					// as a .trainzmesh of the same base name.
					if (filenameLOD[i].ToLower().Contains(".im"))
					{
						output += "\t\tmesh\t\t\"" + nameStr + ".im\"\n";
						WriteToConsole("writing mesh: " + nameStr + ".im", false, true);
					}
					else
					{
						output += "\t\tmesh\t\t\"" + nameStr + ".trainzmesh\"\n";
						WriteToConsole("writing mesh: " + nameStr + ".trainzmesh", false, true);
					}

					output += "\t\tauto-create\t\t1\n";
					WriteToConsole("writing auto-create: 1", false, true);

					output += "\t\tlod-level\t\t" + lodNumStr + "\n";
					WriteToConsole("writing lod-level: " + lodNumStr, false, true);

					// Compound suffixes are tested before their prefixes, for example 'lodnsw'
					// before 'lodns'. The mesh-season codes are sw 3, sa 6, sr 7, s 2, r 5, a 4, w
					// 1 and none 0. Each one sets the flags that decide which SeasonalContainer
					// branches exist.
					if (nameStrWithoutNumberAndLow.ToLower().Contains("lodnsw"))
					{
						output += "\t\tmesh-season\t\t3\n";
						WriteToConsole("filename contains lodXnsw", false, true);
						WriteToConsole("writing mesh-season: 3", false, true);

						hasWinterSnow = true;
						hasSnow = true;
					}
					else if(nameStrWithoutNumberAndLow.ToLower().Contains("lodnsa"))
					{
						output += "\t\tmesh-season\t\t6\n";
						WriteToConsole("filename contains lodXnsa", false, true);
						WriteToConsole("writing mesh-season: 6", false, true);

						hasAutumnSnow = true;
						hasSnow = true;
					}
					else if (nameStrWithoutNumberAndLow.ToLower().Contains("lodnsr"))
					{
						output += "\t\tmesh-season\t\t7\n";
						WriteToConsole("filename contains lodXnsr", false, true);
						WriteToConsole("writing mesh-season: 7", false, true);

						hasSpringSnow = true;
						hasSnow = true;
					}
					else if (nameStrWithoutNumberAndLow.ToLower().Contains("lodns"))
					{
						output += "\t\tmesh-season\t\t2\n";
						WriteToConsole("filename contains lodXns", false, true);
						WriteToConsole("writing mesh-season: 2", false, true);

						hasSnow = true;
					}
					else if (nameStrWithoutNumberAndLow.ToLower().Contains("lodnr"))
					{
						output += "\t\tmesh-season\t\t5\n";
						WriteToConsole("filename contains lodXnr", false, true);
						WriteToConsole("writing mesh-season: 5", false, true);

						hasSpring = true;
					}
					else if (nameStrWithoutNumberAndLow.ToLower().Contains("lodna"))
					{
						output += "\t\tmesh-season\t\t4\n";
						WriteToConsole("filename contains lodXna", false, true);
						WriteToConsole("writing mesh-season: 4", false, true);

						hasAutumn = true;
					}
					else if (nameStrWithoutNumberAndLow.ToLower().Contains("lodnw"))
					{
						output += "\t\tmesh-season\t\t1\n";
						WriteToConsole("filename contains lodXnw", false, true);
						WriteToConsole("writing mesh-season: 1", false, true);

						hasWinter = true;
					}
					else
					{
						output += "\t\tmesh-season\t\t0\n";
						WriteToConsole("filename doesn't contain lodXns or lodXnw or lodXnsw or lodXna or lodXnr or lodXnsa or lodXnsr", false, true);
						WriteToConsole("writing mesh-season: 0", false, true);
					}

					// mesh-scale is written only when both the minimum and the maximum fields are
					// filled.
					if (!string.IsNullOrEmpty(m_meshScaleMin.text) && !string.IsNullOrEmpty(m_meshScaleMax.text))
					{
						output += "\t\tmesh-scale\t\t" + m_meshScaleMin.text + "," + m_meshScaleMax.text + "\n";
						WriteToConsole("writing mesh-scale: " + m_meshScaleMin.text + "," + m_meshScaleMax.text, false, true);
					}

					// The tag is written only to switch shadows off. With the toggle on, no line
					// is added.
					if (!m_doesCastShadows.isOn)
					{
						output += "\t\tdoes-cast-shadows\t\t0\n";
						WriteToConsole("writing does-cast-shadows: 0", false, true);
					}


					output += "\t}\n";
				}

				output += "}\n";

				output += "\n";

				// The transition distances are copied as typed, and nothing is written when the
				// field is empty.
				if (!string.IsNullOrEmpty(m_lodTransitionsConfig.text))
				{
					output += "mesh-table-lod-transition-distances\t\t" + m_lodTransitionsConfig.text + "\n";
					WriteToConsole("writing mesh-table-lod-transition-distances: " + m_lodTransitionsConfig.text, false, true);
				}

				if (m_crossFadeMeshTableLOD.isOn)
				{
				}

				output += "\n";

				// All seven season flags are passed, so autumn, spring and the snow sub-seasons
				// can each get their own range.
				output += SeasonalContainer(hasWinter, hasSnow, hasWinterSnow, hasAutumn, hasSpring, hasAutumnSnow, hasSpringSnow);

				if (!string.IsNullOrEmpty(m_categoryClass.text))
				{
					output += "category-class\t\t\"" + m_categoryClass.text + "\"\n";
					WriteToConsole("writing category-class: " + m_categoryClass.text, false, true);
				}
				else
				{
					// An empty category field falls back to HM.
					output += "category-class\t\t\"HM\"\n";
					WriteToConsole("writing category-class: HM", false, true);
				}

				output += "category-era\t\t\"2010s;2020s\"\n";
				WriteToConsole("writing category-era: 2010s;2020s", false, true);

				output += "category-region\t\t\"AU\"\n";
				WriteToConsole("writing category-region: AU", false, true);

				output += "description\t\t\"" + m_description.text + "\"\n";
				WriteToConsole("writing description: " + m_description.text, false, true);

				if (!string.IsNullOrEmpty(m_customCategoryListTag.text))
				{
					output += "custom-category-list\t\t\"" + m_customCategoryListTag.text + "\"\n";
					WriteToConsole("writing custom-category-list: " + m_customCategoryListTag.text, false, true);
				}

				output += "author\t\t\"ZALRITRA Games\"\n";
				WriteToConsole("writing author: ZALRITRA Games", false, true);

				output += "license\t\t\"This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.\"\n";
				WriteToConsole("writing license: This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.", false, true);

				output += "\n";

				output += "\n";

				output += "thumbnails\n";
				WriteToConsole("writing thumbnails", false, true);

				output += "{\n";
				output += "\t\t0\n";
				output += "\t\t{\n";
				output += "\t\t\timage\t\t\"thumbnail.jpg\"\n";
				output += "\t\t\twidth\t\t240\n";
				output += "\t\t\theight\t\t180\n";
				output += "\t\t}\n";
				output += "}\n";

				output += "\n";

				output += "\n";

				output += "kuid-table\n";
				WriteToConsole("writing kuid-table", false, true);

				output += "{\n";

				// The mesh-asset KUID is also listed as dependency 0 when enabled.
				if (m_kuidMeshAssetEnabled)
				{
					output += "\t\t0\t\t" + m_kuidMeshAssetStr + "\n";
					WriteToConsole("writing kuid dependency: 0 " + m_kuidMeshAssetStr, false, true);
				}

				output += "}\n";

				// prepare for the next kuid
				m_kuidPart2Int++;

				WriteToConsole("Finished parsing " + filename, false, true);

				// write to new file
				WriteToConsole("Writing new file for " + filename, false, true);

				// Each seeded asset gets its own folder inside the folder's output subfolder,
				// named after the base file, for example dir\output\OakTree_lod0n\config.txt. The
				// folder's thumbnail.jpg is copied beside it.
				string outputDir = dir + @"\output\" + filenameExcludeExt;
				CreateDirectory(outputDir);
				WriteToFile(outputDir + @"\config.txt", output);
				CreateThumbnail(dir, @"thumbnail.jpg", outputDir);

				WriteToConsole("Finished " + filename, false, true);
			}
		}

		return isFBX;
	}

	/// <summary>
	/// Builds one mesh asset for a whole tree. Each .fbx or .im below dir becomes a numbered mesh
	/// container, root files by name and subfolder files by relative path. The config.txt and the
	/// KUID listing are written under dir\output.
	/// </summary>
	void ProcessFilesForConfigSettingsMesh(string dir)
	{
		// start parsing for ids in dir provided
		List<string> filenamesDir = new List<string>();

		foreach (string filename in Directory.GetFiles(dir))
		{
			string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			filenamesDir.Add(filenameExcDir);

			WriteToConsole("File found in directory: " + filenameExcDir, false, true);
		}

		foreach(string dirName in Directory.GetDirectories(dir, "*.*", SearchOption.AllDirectories))
		{
			WriteToConsole("\n\nDIR: " + dirName, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dirName).Length);
			}

			foreach (string filename in Directory.GetFiles(dirName))
			{
				// Subfolder files are recorded relative to dir, for example sub\Rock_lod1n.fbx, so
				// the mesh path in the config points into the subfolder.
				string filenameExcDir = dirName.Substring(dir.Length).TrimStart('\\', '/') + @"\" + filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
				filenamesDir.Add(filenameExcDir);

				WriteToConsole("File found in directory: " + filenameExcDir, false, true);
			}
		}

		string output = string.Empty;

		KuidListingObj kuidListing = new KuidListingObj();

		int versionNumInt = 0;

		if (!string.IsNullOrEmpty(m_kuidVersionNum.text))
		{
			versionNumInt = int.Parse(m_kuidVersionNum.text);
		}

		string startBracket = "<kuid:";
		string endBracket = ">";

		if (versionNumInt > 0)
		{
			startBracket = "<kuid2:";
			endBracket = ":" + versionNumInt + ">";
		}

		string username = m_username.text;
		WriteToConsole("username: " + m_username.text, false, true);

		string kuid = startBracket + m_kuidPart1 + ":" + m_kuidPart2Int.ToString() + endBracket;
		kuidListing.m_kuid = kuid;
		kuidListing.m_username = username;
		kuidListing.m_kind = m_dropdownKind.captionText.text.ToLower();
		m_kuidListingOutput.Add(kuidListing);

		output += "\n";

		output += "kuid\t\t" + kuid + "\n";
		WriteToConsole("writing kuid: " + kuid, false, true);

		output += "username\t\t\"" + username + "\"\n";
		WriteToConsole("writing username: " + username, false, true);

		output += "kind\t\t\"" + m_dropdownKind.captionText.text.ToLower() + "\"\n";
		WriteToConsole("writing kind: " + m_dropdownKind.captionText.text.ToLower(), false, true);

		output += "trainz-build\t\t\"" + m_trainzBuild + "\"\n";
		WriteToConsole("writing trainz-build: " + m_trainzBuild, false, true);

		if (!string.IsNullOrEmpty(m_rotYZRangeMin.text) && !string.IsNullOrEmpty(m_rotYZRangeMax.text))
		{
			output += "rotate-yz-range\t\t" + m_rotYZRangeMin.text + "," + m_rotYZRangeMax.text + "\n";
			WriteToConsole("writing rotate-yz-range: " + m_rotYZRangeMin.text + "," + m_rotYZRangeMax.text, false, true);
		}

		output += "\n";

		output += "\n";

		output += "mesh-table\n";
		output += "{\n";

		int counter = 0;
		int highestLODLevel = 0;

		for (int i = 0; i < filenamesDir.Count; i++)
		{
			string filename = filenamesDir[i];
			WriteToConsole("parsing filename: " + filename, false, true);

			if (!filename.ToLower().Contains(".fbx") && !filename.ToLower().Contains(".im"))
			{
				WriteToConsole("not fbx/im file: " + filename + " skipping...", false, true);
				continue;
			}

			// Containers are numbered mesh-1, mesh-2 and so on, in the order the files were
			// gathered.
			counter += 1;
			output += "\tmesh-" + counter + "\n";
			output += "\t{\n";
			WriteToConsole("writing mesh continer: mesh-" + counter, false, true);

			if (m_kuidMeshAssetEnabled)
			{
				output += "\t\tmesh-asset\t\t" + m_kuidMeshAssetStr + "\n";
				WriteToConsole("writing mesh-asset: " + m_kuidMeshAssetStr, false, true);
			}

			// The whole relative path is lowercased before the extension is cut, so the mesh path
			// is written in lower case.
			if (filename.ToLower().Contains(".im"))
			{
				filename = filename.ToLower().Replace(".im", string.Empty);
				output += "\t\tmesh\t\t\"" + filename + ".im\"\n";
				WriteToConsole("writing mesh: " + filename + ".im", false, true);
			}
			else
			{
				filename = filename.ToLower().Replace(".fbx", string.Empty);
				output += "\t\tmesh\t\t\"" + filename + ".trainzmesh\"\n";
				WriteToConsole("writing mesh: " + filename + ".trainzmesh", false, true);
			}

			output += "\t\tauto-create\t\t1\n";
			WriteToConsole("writing auto-create: 1", false, true);

			if(!m_doesCastShadows.isOn)
			{
				output += "\t\tdoes-cast-shadows\t\t0\n";
				WriteToConsole("writing does-cast-shadows: 0", false, true);
			}

			// The first lodXn found, testing 0 to 10 in turn, sets the LOD level, and a file with
			// none gets no lod-level line. 'lod10n' contains neither 'lod1n' nor 'lod0n', so it
			// reaches its own test.
			if (filename.ToLower().Contains("lod0n"))
			{
				output += "\t\tlod-level\t\t0\n";
				WriteToConsole("writing lod-level: 0", false, true);
				highestLODLevel = 0;
			}
			else if (filename.ToLower().Contains("lod1n"))
			{
				output += "\t\tlod-level\t\t1\n";
				WriteToConsole("writing lod-level: 1", false, true);
				highestLODLevel = 1;
			}
			else if (filename.ToLower().Contains("lod2n"))
			{
				output += "\t\tlod-level\t\t2\n";
				WriteToConsole("writing lod-level: 2", false, true);
				highestLODLevel = 2;
			}
			else if (filename.ToLower().Contains("lod3n"))
			{
				output += "\t\tlod-level\t\t3\n";
				WriteToConsole("writing lod-level: 3", false, true);
				highestLODLevel = 3;
			}
			else if (filename.ToLower().Contains("lod4n"))
			{
				output += "\t\tlod-level\t\t4\n";
				WriteToConsole("writing lod-level: 4", false, true);
				highestLODLevel = 4;
			}
			else if (filename.ToLower().Contains("lod5n"))
			{
				output += "\t\tlod-level\t\t5\n";
				WriteToConsole("writing lod-level: 5", false, true);
				highestLODLevel = 5;
			}
			else if (filename.ToLower().Contains("lod6n"))
			{
				output += "\t\tlod-level\t\t6\n";
				WriteToConsole("writing lod-level: 6", false, true);
				highestLODLevel = 6;
			}
			else if (filename.ToLower().Contains("lod7n"))
			{
				output += "\t\tlod-level\t\t7\n";
				WriteToConsole("writing lod-level: 7", false, true);
				highestLODLevel = 7;
			}
			else if (filename.ToLower().Contains("lod8n"))
			{
				output += "\t\tlod-level\t\t8\n";
				WriteToConsole("writing lod-level: 8", false, true);
				highestLODLevel = 8;
			}
			else if (filename.ToLower().Contains("lod9n"))
			{
				output += "\t\tlod-level\t\t9\n";
				WriteToConsole("writing lod-level: 9", false, true);
				highestLODLevel = 9;
			}
			else if (filename.ToLower().Contains("lod10n"))
			{
				output += "\t\tlod-level\t\t10\n";
				WriteToConsole("writing lod-level: 10", false, true);
				highestLODLevel = 10;
			}

			output += "\t}\n";
			output += "\n";
		}

		output += "}\n";

		output += "\n";

		if (!string.IsNullOrEmpty(m_lodTransitionsConfig.text))
		{
			output += "mesh-table-lod-transition-distances\t\t" + m_lodTransitionsConfig.text + "\n";
			WriteToConsole("writing mesh-table-lod-transition-distances: " + m_lodTransitionsConfig.text, false, true);
		}
		else
		{
			// With the field empty, a transition distance of 0 is written.
			output += "mesh-table-lod-transition-distances\t\t0\n";
			WriteToConsole("writing mesh-table-lod-transition-distances: 0", false, true);
		}

		output += "\n";

		if (!string.IsNullOrEmpty(m_categoryClass.text))
		{
			output += "category-class\t\t\"" + m_categoryClass.text + "\"\n";
			WriteToConsole("writing category-class: " + m_categoryClass.text, false, true);
		}
		else
		{
			output += "category-class\t\t\"HM\"\n";
			WriteToConsole("writing category-class: HM", false, true);
		}

		output += "category-era\t\t\"2010s;2020s\"\n";
		WriteToConsole("writing category-era: 2010s;2020s", false, true);

		output += "category-region\t\t\"AU\"\n";
		WriteToConsole("writing category-region: AU", false, true);

		output += "description\t\t\"" + m_description.text + "\"\n";
		WriteToConsole("writing description: " + m_description.text, false, true);

		output += "author\t\t\"ZALRITRA Games\"\n";
		WriteToConsole("writing author: ZALRITRA Games", false, true);

		output += "license\t\t\"This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.\"\n";
		WriteToConsole("writing license: This asset is for the Trainz Community. The Trainz Community can create other variations of this asset to be used within Trainz.", false, true);

		output += "\n";

		output += "\n";

		output += "privileges\n";
		WriteToConsole("writing privileges", false, true);

		output += "{\n";
		// Each privilege is written as 1 when its toggle is on and as 0 otherwise.
		int toggleValue;
		toggleValue = m_permitCommit.isOn ? 1 : 0;
		output = output + "\t\tpermit-commit\t" + toggleValue + "\n";
		toggleValue = m_permitEdit.isOn ? 1 : 0;
		output = output + "\t\tpermit-edit\t" + toggleValue + "\n";
		toggleValue = m_permitListing.isOn ? 1 : 0;
		output = output + "\t\tpermit-listing\t" + toggleValue + "\n";
		toggleValue = m_permitPayware.isOn ? 1 : 0;
		output = output + "\t\tis-payware-content\t" + toggleValue + "\n";
		output += "}\n";

		output += "\n";

		output += "\n";

		output += "thumbnails\n";
		WriteToConsole("writing thumbnails", false, true);

		output += "{\n";
		output += "\t\t0\n";
		output += "\t\t{\n";
		output += "\t\t\timage\t\t\"thumbnail.jpg\"\n";
		output += "\t\t\twidth\t\t240\n";
		output += "\t\t\theight\t\t180\n";
		output += "\t\t}\n";
		output += "}\n";

		output += "\n";

		output += "\n";

		output += "kuid-table\n";
		WriteToConsole("writing kuid-table", false, true);

		output += "{\n";
		if (m_kuidMeshAssetEnabled)
		{
			output += "\t\t0\t\t" + m_kuidMeshAssetStr + "\n";
			WriteToConsole("writing kuid dependency: 0 " + m_kuidMeshAssetStr, false, true);
		}
		output += "}\n";

		// prepare for the next kuid
		m_kuidPart2Int++;

		WriteToConsole("Finished parsing directories...", false, true);

		// write to new file
		WriteToConsole("Writing new config.txt file", false, true);

		string outputDir = dir + @"\output";
		CreateDirectory(outputDir);
		WriteToFile(outputDir + @"\config.txt", output);
		CreateThumbnail(dir, @"thumbnail.jpg", outputDir);

		WriteToConsole("Finished", false, true);

		// The mesh branch writes the listing here, because ProcessDirectory does not do it for
		// this kind.
		CreateDirectory(m_outputDir);
		if (!m_isPreview)
		{
			WriteToConsole("kuid listing output to " + m_outputDir, false, true);
			StreamWriter writer = new StreamWriter(m_outputDir + @"\kuidlisting.txt");

			for (int i = 0; i < m_kuidListingOutput.Count; i++)
			{
				string write = m_kuidListingOutput[i].m_kuid + "\t" + m_kuidListingOutput[i].m_kind + "\t" + m_kuidListingOutput[i].m_username;
				writer.WriteLine(write);
			}

			writer.Close();
		}
		m_kuidListingOutput.Clear();
	}

	/// <summary>
	/// Writes a material metadata file for one .fbx whose name has 'lod'. Each comma-separated
	/// material name becomes a block, optionally renamed with the LOD number and given fade,
	/// two-sided and detail-scale tags. Returns false and writes nothing when a required field is
	/// empty, when the LOD lies past the transition list in fade in/out mode, or when no tag would
	/// be written.
	/// </summary>
	bool ProcessFilesForMetadataSettings(string filename, string dir)
	{
		if (m_debug)
		{
			print("parsing filename: " + filename);
		}

		string output = string.Empty;

		bool isFBX = false;
		if (filename.ToLower().Contains(@".fbx"))
		{
			isFBX = true;

			bool generateFile = false;

			string filenameExcludeExt = filename.Substring(0, filename.LastIndexOf("."));
			filenameExcludeExt = filenameExcludeExt.Substring(filenameExcludeExt.LastIndexOf(Path.DirectorySeparatorChar) + 1);

			if (filenameExcludeExt.ToLower().Contains("lod"))
			{
				// The LOD number is the digits after the last 'lod', so Bush_lod2n gives 2. A name
				// with no digits there makes int.Parse throw.
				string lodNumStr = filenameExcludeExt.Substring(filenameExcludeExt.ToLower().LastIndexOf("lod"));
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[^\\d]");
				lodNumStr = r.Replace(lodNumStr, string.Empty);
				WriteToConsole("lodNumStr: " + lodNumStr, false, true);

				int lodNum = int.Parse(lodNumStr);

				output += "materials\n";
				output += "{\n";

				float startFadeIn = 0.0f;
				float startFadeOut = 0.0f;

				// Option 2 is fade in/out, the mode that renames clutter materials with a and b
				// suffixes.
				int lodTransitionOption = 2;

				if(m_dropdownLODTransition.value != 0 && string.IsNullOrEmpty(m_lodTransitionsMetadata.text))
				{
					WriteToConsole("WARNING - LOD transitions array is empty", false, true);
					return false;
				}

				float[] arrayLODTransitions = new float[0];
				string lodTransitions = string.Empty;

				if (m_dropdownLODTransition.value != 0)
				{
					// A leading 0 is added so the user's first value sits at index 1. For example,
					// a field of 50,100,200 gives [0, 50, 100, 200].
					lodTransitions = "0," + m_lodTransitionsMetadata.text;
					arrayLODTransitions = System.Array.ConvertAll(System.Text.RegularExpressions.Regex.Split(lodTransitions, ","), float.Parse);
				}

				if (m_materialNames.text.Length <= 0)
				{
					WriteToConsole("WARNING - No material names present", false, true);
					return false;
				}

				bool foundLast = false;
				
				int maxLODFound = 0;
				if (m_dropdownLODTransition.value != 0)
				{
					// Finds the highest LOD with this name by swapping the LOD number in the full
					// path and testing each next one. With lod0n, lod1n and lod2n present,
					// starting from lod0n it finds lod1n and lod2n, misses lod3n and sets
					// maxLODFound to 2. Up to 99 steps are tried.
					for (int j = 1; !foundLast && j < 100; j++)
					{
						string nextLOD = filename.Replace(@"lod" + lodNumStr, @"lod" + (lodNum + j));

						if (!DoesFileExistInDirectory(dir, nextLOD))
						{
							maxLODFound = lodNum + (j - 1);
							foundLast = true;
						}
					}

					foundLast = false;

					// After the reset, foundLast means this file is the highest LOD, which
					// suppresses the b material below.
					if (lodNum == maxLODFound)
					{
						foundLast = true;
					}

					if (foundLast)
					{
						WriteToConsole(lodNum + " is the last LOD", false, true);
					}
				}

				string[] materialNames = System.Text.RegularExpressions.Regex.Split(m_materialNames.text, ",");

				foreach (string material in materialNames)
				{
					string matName = material;
					bool isClutter = false;
					if (matName.ToLower().Contains(".m.clutter"))
					{
						isClutter = true;
					}

					// Outside fade in/out, the append toggle inserts the LOD number before '.m.',
					// so leaf.m.clutter on LOD 1 becomes leaf1.m.clutter, and each name must then
					// contain '.m.'. In fade in/out, only clutter names are renamed, to
					// leaf1a.m.clutter.
					if (m_dropdownLODTransition.value != lodTransitionOption)
					{
						if (m_appendLODNumToMaterialName.isOn)
						{
							int index = matName.ToLower().IndexOf(".m.");
							matName = matName.Substring(0, index) + lodNum + matName.Substring(index, matName.Length - index);
						}
					}
					else
					{
						if (isClutter)
						{
							if (m_dropdownLODTransition.value == lodTransitionOption)
							{
								matName = matName.Substring(0, matName.ToLower().IndexOf(".m.clutter")) + lodNum + @"a.m.clutter";
							}
						}
					}

					output += "\t\t" + matName + "\n";
					output += "\t\t{\n";

					float fadeOutDistance;

					switch (m_dropdownLODTransition.value)
					{
						case 0:	// none
							break;
						case 1:	// m.clutter - fade out lowest LOD
							// All clutter materials of the file get the same fade-out, read from
							// index maxLODFound + 2 or else the last entry. With [0, 50, 100,
							// 200], a maxLODFound of 1 gives 200 and a maxLODFound of 0 gives 100.
							fadeOutDistance = arrayLODTransitions[arrayLODTransitions.Length - 1];

							if (maxLODFound + 2 < arrayLODTransitions.Length)
							{
								fadeOutDistance = arrayLODTransitions[maxLODFound + 2];
							}

							WriteToConsole("lodNum " + lodNum + " has a lodDistance of " + fadeOutDistance, false, true);
							
							startFadeOut = fadeOutDistance;

							if (!isClutter)
							{
								WriteToConsole("WARNING - '" + matName + "' Not a clutter material, fadeOutEndDistance tags won't be written", false, true);
							}
							else
							{
								output = output + "\t\t\tfadeOutEndDistance\t\t" + startFadeOut + "\n";
								generateFile = true;
							}
							break;
						case 2:	// m.clutter - fade in/out all LODs
							// The a material fades out at the next LOD's entry, or at its own when
							// there is no next one. With [0, 50, 100, 200], LOD 0 gets 50 and LOD
							// 3 gets 200. A LOD of 4 or more returns false with no file.
							if (lodNum >= arrayLODTransitions.Length)
							{
								return false;
							}

							float lodDistance = arrayLODTransitions[lodNum];

							if (lodNum + 1 < arrayLODTransitions.Length)
							{
								lodDistance = arrayLODTransitions[lodNum + 1];
							}

							WriteToConsole("lodNum " + lodNum + " has a lodDistance of " + lodDistance, false, true);
							startFadeIn = lodDistance;

							startFadeOut = lodDistance;

							if (!isClutter)
							{
								WriteToConsole("WARNING - '" + matName + "' Not a clutter material, fadeInEndDistance and fadeOutEndDistance tags won't be written", false, true);
							}
							else
							{
								output = output + "\t\t\tfadeOutEndDistance\t\t" + startFadeOut + "\n";
								generateFile = true;
							}
							break;
					}

					// The two-sided and detail-scale tags alone are enough to make the file worth
					// writing.
					if (m_twoSided.isOn)
					{
						output += "\t\t\ttwo-sided\t\t1\n";

						generateFile = true;
					}

					if (!string.IsNullOrEmpty(m_detailScale.text))
					{
						output = output + "\t\t\tdetail-scale\t\t" + m_detailScale.text + "\n";
						generateFile = true;
					}

					output += "\t\t}\n";

					// A "b" material is added only for clutter materials, on LODs that are not the
					// last and that still have a following transition. Its fade-out is 2.5 times its
					// fade-in. For example, a fade-in of 100 gives a fade-out of 250.
					if (m_dropdownLODTransition.value == lodTransitionOption && isClutter && !foundLast && lodNum + 2 < arrayLODTransitions.Length)
					{
						matName = material;
						isClutter = false;
						if (matName.ToLower().Contains(".m.clutter"))
						{
							isClutter = true;
						}

						if (isClutter)
						{
							matName = matName.Substring(0, matName.ToLower().IndexOf(".m.clutter")) + lodNum + @"b.m.clutter";
						}

						output += "\t\t" + matName + "\n";
						output += "\t\t{\n";

						if (lodNum >= arrayLODTransitions.Length)
						{
							return false;
						}
						float lodDistance = arrayLODTransitions[lodNum];

						if (lodNum + 1 < arrayLODTransitions.Length)
						{
							lodDistance = arrayLODTransitions[lodNum + 1];
						}

						WriteToConsole("lodNum " + lodNum + " has a lodDistance of " + lodDistance, false, true);
						startFadeIn = lodDistance;
						output = output + "\t\t\tfadeInEndDistance\t\t" + startFadeIn + "\n";

						startFadeOut = startFadeIn * 2 + startFadeIn * 0.5f;
						output = output + "\t\t\tfadeOutEndDistance\t\t" + startFadeOut + "\n";

						if (!isClutter)
						{
							WriteToConsole("WARNING - '" + matName + "' Not a clutter material, fadeInEndDistance and fadeOutEndDistance tags won't be written", false, true);
						}
						else
						{
							generateFile = true;
						}

						if (m_twoSided.isOn)
						{
							output += "\t\t\ttwo-sided\t\t1\n";
							generateFile = true;
						}

						if (!string.IsNullOrEmpty(m_detailScale.text))
						{
							output = output + "\t\t\tdetail-scale\t\t" + m_detailScale.text + "\n";
							generateFile = true;
						}

						output += "\t\t}\n";
					}

				}

				output += "}\n";

				// Nothing written means no file, so materials without any tag do not produce empty
				// metadata files.
				if (!generateFile)
				{
					WriteToConsole("WARNING - No metadata file written for '" + filenameExcludeExt + "' as configuration doesn't require one", false, true);
					return false;
				}

				WriteToConsole("Finished parsing " + filename, false, true);

				// write to new file
				WriteToConsole("Writing new file for " + filename, false, true);

				string fileNameWithoutPath = filenameExcludeExt + ".txt";

				// Written as dir\output\<name>.txt, for example Bush_lod2n.txt.
				string outputDir = dir + @"\output\";
				CreateDirectory(outputDir);
				WriteToFile(outputDir + @"\" + fileNameWithoutPath, output);

				WriteToConsole("Finished " + filename, false, true);
			}
			else
			{
				WriteToConsole("filename doesn't contain 'lod', exit process", false, true);
				return false;
			}
		}
		return isFBX;
	}

	/// <summary>
	/// Writes &lt;name&gt;.texture.txt beside one image. Primary names the image, and a 32-bit TGA
	/// or BMP also names it as Alpha. The tile, normal-map, alpha-hint, compression and mip lines
	/// come from the panel.
	/// </summary>
	void ProcessFilesForTextureSettings(string filename, string dir)
	{
		if (m_debug)
		{
			print("parsing filename: " + filename);
		}

		string output = string.Empty;

		string extension = string.Empty;
		if (filename.ToLower().Contains(@".tga"))
		{
			extension = @".tga";
		}
		else if (filename.ToLower().Contains(@".bmp"))
		{
			extension = @".bmp";
		}
		else if (filename.ToLower().Contains(@".jpg"))
		{
			extension = @".jpg";
		}
		else if (filename.ToLower().Contains(@".jpeg"))
		{
			extension = @".jpeg";
		}
		else if (filename.ToLower().Contains(@".png"))
		{
			extension = @".png";
		}

		if (!string.IsNullOrEmpty(extension))
		{
			string filenameExcludeExt = filename.Substring(0, filename.LastIndexOf("."));
			filenameExcludeExt = filenameExcludeExt.Substring(filenameExcludeExt.LastIndexOf(Path.DirectorySeparatorChar) + 1);

			if (m_debug)
			{
				print("filenameExcludeExt: " + filenameExcludeExt);
			}

			WriteToConsole("Start parsing " + filenameExcludeExt + extension, false, true);

			// Primary uses the lowercased name plus the extension found. Rock_Albedo.TGA gives
			// Primary=rock_albedo.tga, while the output file keeps the original case:
			// Rock_Albedo.texture.txt.
			output += "Primary=" + filenameExcludeExt.ToLower() + extension + "\n";

			// specific extension related functions go here
			if (extension == @".tga")
			{
				// The image is loaded only to learn its bit depth and is destroyed straight after.
				Texture2D tex = TGALoader.LoadTGA(filename);
				if (tex != null)
				{
					if (m_debug)
					{
						print("texture bit depth: " + TGALoader.lastBitDepth);
					}
					Destroy(tex);
				}
				else
				{
					if (m_debug)
					{
						print("texture is null");
					}
				}

				// lastBitDepth comes from this image's header, even when the load returned null.
				if (TGALoader.lastBitDepth == 32)
				{
					output += "Alpha=" + filenameExcludeExt.ToLower() + extension + "\n";
				}
			}
			else if (extension == @".bmp")
			{
				// img.info holds the header values, and a 32-bit BMP gets the Alpha line. JPG and
				// PNG images never get one.
				BMPLoader loader = new BMPLoader();
				BMPImage img = loader.LoadBMP(filename);
				Texture2D texture = img.ToTexture2D();
				if (texture != null)
				{
					if (m_debug)
					{
						print("texture bit depth: " + img.info.nBitsPerPixel);
					}
					Destroy(texture);
				}
				else
				{
					if (m_debug)
					{
						print("texture is null");
					}
				}

				if (img.info.nBitsPerPixel == 32)
				{
					output += "Alpha=" + filenameExcludeExt.ToLower() + extension + "\n";
				}
			}

			// tile options
			switch (m_dropdownTileOptions.value)
			{
				case 0:
					output += "Tile=s\n";
					break;
				case 1:
					output += "Tile=t\n";
					break;
				case 2:
					output += "Tile=st\n";
					break;
				case 3:
					output += "Tile=none\n";
					break;
			}

			// normal map hints and flip
			if (filenameExcludeExt.ToLower().Contains("normal"))
			{
				output += "NormalMapHint=normalmap\n";

				if (m_modifyMap.isOn)
				{
					output += "ModifyMap=flipgreen\n";
				}
			}
			else if (filenameExcludeExt.ToLower().Contains("albedo") || filenameExcludeExt.ToLower().Contains("diffuse"))
			{
				switch (m_dropdownAlphaHint.value)
				{
					case 0:
						break;
					case 1:
						output = output + "AlphaHint=" + m_dropdownAlphaHint.captionText.text + "\n";
						break;
					case 2:
						output = output + "AlphaHint=" + m_dropdownAlphaHint.captionText.text + "\n";
						break;
					case 3:
						output = output + "AlphaHint=" + m_dropdownAlphaHint.captionText.text + "\n";
						break;
				}
			}

			switch (m_dropdownCompression.value)
			{
				case 0:
					break;
				case 1:
					output = output + "Compression=" + m_dropdownCompression.captionText.text + "\n";
					break;
				case 2:
					output = output + "Compression=" + m_dropdownCompression.captionText.text + "\n";
					break;
				case 3:
					output = output + "Compression=" + m_dropdownCompression.captionText.text + "\n";
					break;
				case 4:
					output = output + "Compression=" + m_dropdownCompression.captionText.text + "\n";
					break;
			}

			if (m_mipAlgorithm.isOn)
			{
				output += "MipAlgorithm=tend-towards-opaque\n";
			}

			WriteToConsole("Finished parsing " + filenameExcludeExt + extension, false, true);

			// write to new file
			WriteToConsole("Writing new file: " + filenameExcludeExt + ".texture.txt", false, true);

			// The sidecar keeps the image's own name and goes into the image's folder.
			string fileNameWithoutPath = filenameExcludeExt + ".texture.txt";

			string outputDir = dir + @"\";
			CreateDirectory(outputDir);
			WriteToFile(outputDir + @"\" + fileNameWithoutPath, output);

			WriteToConsole("Finished with " + filename, false, true);
		}
	}

	/// <summary>
	/// Rewrites one config.txt in place. A first read checks the must-contain terms, and the file
	/// is left alone if none is found. A second read builds new text line by line for the chosen
	/// option. Option 0 edits KUID, LOD, build and transition tags. Option 1 finds and replaces
	/// lines or whole blocks. Option 2 converts an old spline config by collecting values and
	/// appending new containers. The result overwrites the file, or is shown in preview.
	/// </summary>
	void ProcessFilesUpdateConfigs(string filename, string dir)
	{
		if (m_debug)
		{
			print("parsing filename: " + filename);
		}

		string output = string.Empty;

		// Any path containing config.txt, in any case, is processed.
		if (filename.ToLower().Contains(@"config.txt"))
		{
			string filenameExcludeExt = filename.Substring(0, filename.LastIndexOf("."));
			filenameExcludeExt = filenameExcludeExt.Substring(filenameExcludeExt.LastIndexOf(Path.DirectorySeparatorChar) + 1);

			if (m_debug)
			{
				print("filenameExcludeExt: " + filenameExcludeExt);
			}

			StreamReader reader = new StreamReader(filename);

			WriteToConsole("Started parsing " + filename, false, true);

			bool mustContainFound = false;

			string[] mustContainStr = System.Text.RegularExpressions.Regex.Split(m_updateConfigMustContain.text, ",");

			WriteToConsole("These are the strings we plan on finding in the config.txt", false, true);
			foreach (string s in mustContainStr)
			{
				WriteToConsole("string to find: " + s, false, true);
			}

			// The term check ignores case and stops at the first line holding any term. An empty
			// field lets every config.txt through.
			if (!string.IsNullOrEmpty(m_updateConfigMustContain.text))
			{
				while (!reader.EndOfStream)
				{
					string stringRead = reader.ReadLine();

					WriteToConsole("ReadLine: " + stringRead, false, true);

					foreach (string s in mustContainStr)
					{
						if (stringRead.ToLower().Contains(s.ToLower()))
						{
							WriteToConsole("line does contain string: " + s, false, true);
							mustContainFound = true;
							break;
						}
					}


					if (mustContainFound)
					{
						break;
					}
				}
			}
			else
			{
				mustContainFound = true;
			}

			reader.Close();

			if (mustContainFound)
			{
				float splineLength = 0.0f;
				string assetFilename = string.Empty;
				string description = string.Empty;
				string username = string.Empty;
				float newTrainzBuildNum = 3.5f;
				string op3Text = string.Empty;
				bool hasTrackFilename = false;
				bool hasRoadFilename = false;
				bool inThumbnails = false;
				int thumbnailsCount = 0;
				bool inMeshTable = false;
				int meshTableCount = 0;
				bool hasMeshTable = false;
				bool removeTrack = false;
				int removeTrackCount = 0;
				bool isTrack = false;
				bool removeEndCapPrev = false;
				int endCapPrevCount = 0;
				bool isEndCapPrev = false;
				bool removeEndCapNext = false;
				int endCapNextCount = 0;
				bool isEndCapNext = false;
				string initiatorFilename = string.Empty;
				string terminatorFilename = string.Empty;

				float endLength = 0.0f;
				float heightOffset = 0.0f;

				string categoryEra = string.Empty;
				string categoryRegion = string.Empty;

				// Cull distance for the generated lod-distance lines in spline conversion, 400
				// unless the field is set.
				string cullDist = "400";
				if (!string.IsNullOrEmpty(m_updateConfigOp3CullDistance.text))
				{
					cullDist = m_updateConfigOp3CullDistance.text;
				}

				bool lodTransAdded = false;
				// trainzBuildUpdatingVal stays 4.6 unless the build field parses to a number. It
				// gates the transition and cleanup rules below.
				float trainzBuildUpdatingVal = 4.6f;

				int replaceStrIndex = 0;
				if (!string.IsNullOrEmpty(m_updateConfigTrainzBuild.text))
				{
					float.TryParse(m_updateConfigTrainzBuild.text, out trainzBuildUpdatingVal);
				}

				// The reader is closed even when a line throws.
				using (reader = new StreamReader(filename))
				while (!reader.EndOfStream)
				{
					string stringRead = reader.ReadLine();

					WriteToConsole("ReadLine: " + stringRead, false, true);

					string stringReadNoSpace = stringRead.Replace(" ", string.Empty);
					stringReadNoSpace = stringReadNoSpace.Replace("\t", string.Empty);

					if (m_dropdownConfigUpdateOptions.value == 0)
					{
						// A KUID line is one whose spaceless text starts with 'kuid' and holds
						// 'kuid<kuid', so kuid-table entries are left alone.
						if (m_updateConfigIncKuid.isOn && stringReadNoSpace.ToLower().Contains(@"kuid<kuid") && stringReadNoSpace.ToLower()[0] == 'k' && stringReadNoSpace.ToLower()[1] == 'u' && stringReadNoSpace.ToLower()[2] == 'i' && stringReadNoSpace.ToLower()[3] == 'd')
						{
							WriteToConsole("'kuid<' exists", false, true);
							int colonCount = 0;

							for (int i = 0; i < stringReadNoSpace.Length; i++)
							{
								if (stringReadNoSpace[i] == ':')
								{
									colonCount++;
								}
							}

							if (colonCount >= 3)
							{
								WriteToConsole("Is 'kuid2' so not original", false, true);
								// 'kuid <kuid2:12345:777:2>' strips to kuid<kuid2:12345:777:2>.
								// The version is the text between the last colon and the final
								// character, so 2 becomes 3. Skipping the 11 characters of
								// 'kuid<kuid2:' leaves 12345:777, giving KUID <kuid2:12345:777:3>.
								int charsToFind = stringReadNoSpace.Length - (stringReadNoSpace.LastIndexOf(":") + 2);
								int versionNum = int.Parse(stringReadNoSpace.Substring(stringReadNoSpace.LastIndexOf(":") + 1, charsToFind));

								WriteToConsole("versionNum: " + versionNum, false, true);

								versionNum++;

								WriteToConsole("versionNum increased: " + versionNum, false, true);

								string kuidPart1And2 = stringReadNoSpace.Substring(11, stringReadNoSpace.LastIndexOf(":") - 11);

								WriteToConsole("kuid Part 1 and 2: " + kuidPart1And2, false, true);

								string kuid = "KUID\t\t<kuid2:" + kuidPart1And2 + ":" + versionNum + ">";

								WriteToConsole("new kuid version: " + kuid, false, true);

								output += kuid;
								output += "\n";
							}
							else
							{
								WriteToConsole("kuid is original (not kuid2)", false, true);
								int versionNum = 1;
								// A plain KUID becomes version 1. kuid<kuid:12345:777> skips the
								// 10 characters of 'kuid<kuid:' to keep 12345:777 and gives KUID
								// <kuid2:12345:777:1>.
								string kuidPart1And2 = stringReadNoSpace.Substring(10, stringReadNoSpace.LastIndexOf(">") - 10);

								WriteToConsole("kuidPart1And2: " + kuidPart1And2, false, true);

								string kuid = "KUID\t\t<kuid2:" + kuidPart1And2 + ":" + versionNum + ">";

								WriteToConsole("new kuid version: " + kuid, false, true);

								output += kuid;
								output += "\n";
							}
						}
						else if (m_updateConfigIncLODLevel.isOn || m_updateConfigDecLODLevel.isOn)
						{
							if (stringReadNoSpace.ToLower().Contains("lod-level"))
							{
								WriteToConsole("found: " + stringRead.ToLower(), false, true);
								// The LOD number is the rest of the spaceless line after
								// 'lod-level'. 'lod-level 2' becomes a tab-indented lod-level 3
								// when increasing, and an unparsable number counts as 0.
								string numOfLOD = stringReadNoSpace.Substring("lod-level".Length, stringReadNoSpace.Length - "lod-level".Length);

								int numOfLODInt = 0;
								int.TryParse(numOfLOD, out numOfLODInt);

								if (m_updateConfigIncLODLevel.isOn)
								{
									numOfLODInt++;
								}
								else
								{
									numOfLODInt--;
								}

								string lodLevelLine = "\tlod-level\t" + numOfLODInt;
								WriteToConsole("replacing with : " + lodLevelLine, false, true);

								output += lodLevelLine;
								output += "\n";
							}
							else
							{
								// Lines other than lod-level follow the same build, transition and
								// cleanup rules as the plain branch below.
								if (!string.IsNullOrEmpty(m_updateConfigTrainzBuild.text) && stringReadNoSpace.ToLower().Contains("trainz-build"))
								{
									output += "Trainz-Build\t\t" + trainzBuildUpdatingVal;
									output += "\n";
								}
								else if (!string.IsNullOrEmpty(m_lodTransitionsConfigUpdate.text) && stringReadNoSpace.ToLower().Contains("mesh-table-lod-transition-distances") && trainzBuildUpdatingVal >= 4.6f)
								{
									output = output + "mesh-table-lod-transition-distances\t\t" + m_lodTransitionsConfigUpdate.text + "\n";
									output += "\n";
									lodTransAdded = true;
								}
								else
								{
									if (!string.IsNullOrEmpty(m_updateConfigTrainzBuild.text))
									{
										if (trainzBuildUpdatingVal >= 4.6f)
										{
											if (stringReadNoSpace.ToLower().Contains("maximum-lod-distance") || stringReadNoSpace.ToLower().Contains("mesh-detail-level-count"))
											{
												// do nothing as we want to remove the line
											}
											else
											{
												output += stringRead;
												output += "\n";
											}
										}
										else
										{
											output += stringRead;
											output += "\n";
										}
									}
									else
									{
										output += stringRead;
										output += "\n";
									}
								}
							}
						}
						else
						{
							// With the build field set, a line holding trainz-build is replaced
							// with the new value. With the transitions field set and a build of at
							// least 4.6, the transitions line is replaced. At 4.6 or above with
							// the build field set, maximum-lod-distance and
							// mesh-detail-level-count lines are dropped. Other lines pass through
							// unchanged.
							if (!string.IsNullOrEmpty(m_updateConfigTrainzBuild.text) && stringReadNoSpace.ToLower().Contains("trainz-build"))
							{
								output += "Trainz-Build\t\t" + trainzBuildUpdatingVal;
								output += "\n";
							}
							else if (!string.IsNullOrEmpty(m_lodTransitionsConfigUpdate.text) && stringReadNoSpace.ToLower().Contains("mesh-table-lod-transition-distances") && trainzBuildUpdatingVal >= 4.6f)
							{
								output = output + "mesh-table-lod-transition-distances\t\t" + m_lodTransitionsConfigUpdate.text + "\n";
								output += "\n";
								lodTransAdded = true;
							}
							else
							{
								if (!string.IsNullOrEmpty(m_updateConfigTrainzBuild.text))
								{
									if (trainzBuildUpdatingVal >= 4.6f)
									{
										if (stringReadNoSpace.ToLower().Contains("maximum-lod-distance") || stringReadNoSpace.ToLower().Contains("mesh-detail-level-count"))
										{
											// do nothing as we want to remove the line
										}
										else
										{
											output += stringRead;
											output += "\n";
										}
									}
									else
									{
										output += stringRead;
										output += "\n";
									}
								}
								else
								{
									output += stringRead;
									output += "\n";
								}
							}
						}
					}
					else if (m_dropdownConfigUpdateOptions.value == 1)
					{
						// The terms form a sequence: replaceStrIndex moves on each time the
						// current term is found. With 'mesh-table,default', a line holding
						// 'default' is handled only after a line holding 'mesh-table' was passed,
						// and only the line matching the last term is replaced.
						if (!string.IsNullOrEmpty(m_updateConfigMustContain.text))
						{
							if (!string.IsNullOrEmpty(m_replaceWithText.text) || m_updateConfigJustDeleteDontReplace.isOn)
							{
								WriteToConsole("try to replace text...", false, true);
								if (replaceStrIndex < mustContainStr.Length)
								{
									string stringToFind = mustContainStr[replaceStrIndex];
									if (m_updateConfigReplaceFirstOnly.isOn)
									{
										WriteToConsole("We are only finding the first instance of " + stringToFind + " and will replace it with the replacement text", false, true);
									}
									else
									{
										WriteToConsole("We are going to find every instance of " + stringToFind + " and will replace it with the replacement text", false, true);
									}

									bool goOn = true;
									bool replaceFirstOnly = m_updateConfigReplaceFirstOnly.isOn;

									// With replace-first-only off, this loop reads the rest of the
									// file itself. The last term stays current once reached, so
									// later lines holding it are replaced too. With it on, one
									// pass handles this line, and later lines take the copy branch
									// below once all terms are used.
									while (goOn)
									{
										goOn = !replaceFirstOnly;	// inverting this bool as it's confusing

										WriteToConsole("looking for string: '" + stringToFind + "' ... is it: '" + stringReadNoSpace.ToLower() + "'", false, true);
										if (stringReadNoSpace.ToLower().Contains(stringToFind.ToLower()))
										{
											WriteToConsole("found string: '" + stringToFind + "'", false, true);
											replaceStrIndex++;
											if (replaceStrIndex < mustContainStr.Length)
											{
												stringToFind = mustContainStr[replaceStrIndex];
												WriteToConsole("find new string: '" + stringToFind + "'", false, true);
											}

											if (replaceStrIndex >= mustContainStr.Length)
											{
												WriteToConsole("string is last in the list to find so start replacing now", false, true);
												WriteToConsole("ReadLine for replacing text: " + stringRead, false, true);
												// Tag mode consumes the lines after the matched one,
												// counting braces until the count returns to 0. The
												// replacement is written in place of the matched
												// line and the whole block. If the next line has no
												// brace it is not part of a block, so doesHaveBraces
												// stays true and that line is written back after the
												// replacement.
												if (m_updateConfigReplaceTag.isOn)
												{
													int totalBraces = 0;
													bool hasClosedBrace = reader.EndOfStream;
													bool doesHaveBraces = !hasClosedBrace;
													while (!hasClosedBrace)
													{
														stringRead = reader.ReadLine();

														WriteToConsole("ReadLine for replacing text: " + stringRead, false, true);

														stringReadNoSpace = stringRead.Replace(" ", string.Empty);
														stringReadNoSpace = stringReadNoSpace.Replace("\t", string.Empty);
														if (stringReadNoSpace.ToLower().Contains("{"))
														{
															totalBraces++;
															WriteToConsole("Found { open bracket - total = " + totalBraces, false, true);
														}
														else if (stringReadNoSpace.ToLower().Contains("}") && totalBraces > 0)
														{
															totalBraces--;
															WriteToConsole("Found } close bracket - total = " + totalBraces, false, true);
															doesHaveBraces = false;
														}

														if (totalBraces <= 0)
														{
															hasClosedBrace = true;
															WriteToConsole("All text to replace has been parsed", false, true);
														}
													}

													WriteToConsole("Time to write out the replacement text: \n" + m_replaceWithText.text + "\n", false, true);

													output += m_replaceWithText.text;

													if (doesHaveBraces)
													{
														output += "\n" + stringRead;
													}
												}
												else
												{
													// Exact mode replaces the found text within the
													// line. With just-delete on, the replacement is
													// empty, so the text is removed.
													stringRead = stringRead.Replace(stringToFind, m_replaceWithText.text);
													WriteToConsole("replace exact text only", false, true);
													WriteToConsole("replacing " + stringToFind + " with " + m_replaceWithText.text, false, true);
													WriteToConsole("result is: " + stringRead, false, true);
													output += stringRead;
												}
												output += "\n";
											}
											else
											{
												WriteToConsole("more tags to find so contine on...", false, true);
												output += stringRead;
												output += "\n";
											}
										}
										else
										{
											output += stringRead;
											output += "\n";
										}

										// End of file stops the loop even in every-instance mode,
										// so the outer loop then finds no more lines.
										if (reader.EndOfStream)
										{
											goOn = false;
										}

										if (goOn)
										{
											stringRead = reader.ReadLine();

											WriteToConsole("ReadLine: " + stringRead, false, true);

											stringReadNoSpace = stringRead.Replace(" ", string.Empty);
											stringReadNoSpace = stringReadNoSpace.Replace("\t", string.Empty);
										}
									}
								}
								else
								{
									output += stringRead;
									output += "\n";
								}

							}
							else
							{
								output += stringRead;
								output += "\n";
							}
						}
						else
						{
							output += stringRead;
							output += "\n";
						}
					}
					else if (m_dropdownConfigUpdateOptions.value == 2)
					{
						// Same KUID version rule as option 0, but the line goes to op3Text, the
						// body of the converted file.
						if (m_updateConfigOp3IncKuid.isOn && stringReadNoSpace.ToLower().Contains(@"kuid<kuid") && stringReadNoSpace.ToLower()[0] == 'k' && stringReadNoSpace.ToLower()[1] == 'u' && stringReadNoSpace.ToLower()[2] == 'i' && stringReadNoSpace.ToLower()[3] == 'd')
						{
							WriteToConsole("'kuid<' exists", false, true);
							int colonCount = 0;
							for (int i = 0; i < stringReadNoSpace.Length; i++)
							{
								if (stringReadNoSpace[i] == ':')
								{
									colonCount++;
								}
							}

							if (colonCount >= 3)
							{
								WriteToConsole("Is 'kuid2' so not original", false, true);
								int charsToFind = stringReadNoSpace.Length - (stringReadNoSpace.LastIndexOf(":") + 2);
								int versionNum = int.Parse(stringReadNoSpace.Substring(stringReadNoSpace.LastIndexOf(":") + 1, charsToFind));

								WriteToConsole("versionNum: " + versionNum, false, true);

								versionNum++;

								WriteToConsole("versionNum increased: " + versionNum, false, true);

								string kuidPart1And2 = stringReadNoSpace.Substring(11, stringReadNoSpace.LastIndexOf(":") - 11);

								WriteToConsole("kuid Part 1 and 2: " + kuidPart1And2, false, true);

								string kuid = "KUID\t\t<kuid2:" + kuidPart1And2 + ":" + versionNum + ">";

								WriteToConsole("new kuid version: " + kuid, false, true);

								op3Text += kuid;
								op3Text += "\n";
							}
							else
							{
								WriteToConsole("kuid is original (not kuid2)", false, true);
								int versionNum = 1;
								string kuidPart1And2 = stringReadNoSpace.Substring(10, stringReadNoSpace.LastIndexOf(">") - 10);

								WriteToConsole("kuidPart1And2: " + kuidPart1And2, false, true);

								string kuid = "KUID\t\t<kuid2:" + kuidPart1And2 + ":" + versionNum + ">";

								WriteToConsole("new kuid version: " + kuid, false, true);

								op3Text += kuid;
								op3Text += "\n";
							}
						}
						else
						{
							// Lines naming description, username, author, organisation, contact
							// details or licence are shielded from the keyword rules below, so
							// words such as 'track' or 'length' inside them change nothing. The
							// second flag leaves out description, so description lines can still
							// reach their own rule.
							bool exceptUsernameOnly = false;
							if (stringReadNoSpace.ToLower().Contains("description")
								|| stringReadNoSpace.ToLower().Contains("username") || stringReadNoSpace.ToLower().Contains("author")
								|| stringReadNoSpace.ToLower().Contains("organisation") || stringReadNoSpace.ToLower().Contains("contact-email")
								|| stringReadNoSpace.ToLower().Contains("contact-website") || stringReadNoSpace.ToLower().Contains("license"))
							{
								exceptUsernameOnly = true;
							}

							bool exceptUsernameOnly2 = false;
							if (stringReadNoSpace.ToLower().Contains("username") || stringReadNoSpace.ToLower().Contains("author")
								|| stringReadNoSpace.ToLower().Contains("organisation") || stringReadNoSpace.ToLower().Contains("contact-email")
								|| stringReadNoSpace.ToLower().Contains("contact-website") || stringReadNoSpace.ToLower().Contains("license"))
							{
								exceptUsernameOnly2 = true;
							}

							// Brace depth inside a thumbnails block is tracked so the width,
							// height and thumbnail rules below do not remove its lines.
							if (inThumbnails)
							{
								if (stringReadNoSpace.ToLower().Contains("{"))
								{
									++thumbnailsCount;
								}
								else if (stringReadNoSpace.ToLower().Contains("}"))
								{
									--thumbnailsCount;
								}

								if (thumbnailsCount <= 0)
								{
									inThumbnails = false;
								}
							}

							if (inMeshTable)
							{
								if (stringReadNoSpace.ToLower().Contains("{"))
								{
									++meshTableCount;
								}
								else if (stringReadNoSpace.ToLower().Contains("}"))
								{
									--meshTableCount;
								}

								if (meshTableCount <= 0)
								{
									inMeshTable = false;
								}
							}

							// A thumbnails or mesh-table tag starts tracking from its own line. A
							// found mesh-table also prevents a new one being generated at the end.
							if (stringReadNoSpace.ToLower().Contains("thumbnails") && !exceptUsernameOnly)
							{
								inThumbnails = true;
							}

							if (stringReadNoSpace.ToLower().Contains("mesh-table") && !exceptUsernameOnly)
							{
								inMeshTable = true;
								hasMeshTable = true;
							}

							// The spline length is read from a line starting with 'length', so
							// length 12.5 gives 12.5, and the line is dropped. The value returns
							// as mesh-length in the generated track block.
							if (stringReadNoSpace.ToLower().Contains("length") && !stringReadNoSpace.ToLower().Contains("endlength") && !stringReadNoSpace.ToLower().Contains("mesh-length") && !exceptUsernameOnly)
							{
								string length = stringReadNoSpace.ToLower().Substring("length".Length, stringReadNoSpace.Length - "length".Length);
								length = length.Replace("\"", string.Empty);

								float.TryParse(length, out splineLength);
								WriteToConsole("splineLength = " + splineLength, false, true);
							}
							else if (removeTrack)
							{
								if (stringReadNoSpace.ToLower().Contains("{"))
								{
									++removeTrackCount;
								}
								else if (stringReadNoSpace.ToLower().Contains("}"))
								{
									--removeTrackCount;
								}

								if (removeTrackCount == 2 && stringReadNoSpace.ToLower().Contains("{"))
								{
									op3Text += "\t{\n";
									op3Text += "\t\tlod-distance " + cullDist;
									op3Text += "\n";
									op3Text += "\t\thigh-detail\n";
									op3Text += "\t\t{\n";
								}
								else if (removeTrackCount == 1 && stringReadNoSpace.ToLower().Contains("}"))
								{
									op3Text += "\t\t}\n";
									op3Text += "\n";
									op3Text += "\t\tlow-detail\n";
									op3Text += "\t\t{\n";
									op3Text += "\t\t}\n";
									op3Text += "\t}\n";
								}
								else
								{
									op3Text += stringRead;
									op3Text += "\n";

									WriteToConsole("keep line = " + stringRead, false, true);
								}

								if (removeTrackCount <= 0)
								{
									removeTrack = false;
								}
							}
							else if (removeEndCapPrev)
							{
								if (stringReadNoSpace.ToLower().Contains("{"))
								{
									++endCapPrevCount;
								}
								else if (stringReadNoSpace.ToLower().Contains("}"))
								{
									--endCapPrevCount;
								}

								if (endCapPrevCount == 2 && stringReadNoSpace.ToLower().Contains("{"))
								{
									op3Text += "\t{\n";
									op3Text += "\t\tlod-distance " + cullDist;
									op3Text += "\n";
									op3Text += "\t\thigh-detail\n";
									op3Text += "\t\t{\n";
								}
								else if (endCapPrevCount == 1 && stringReadNoSpace.ToLower().Contains("}"))
								{
									op3Text += "\t\t}\n";
									op3Text += "\n";
									op3Text += "\t\tlow-detail\n";
									op3Text += "\t\t{\n";
									op3Text += "\t\t}\n";
									op3Text += "\t}\n";
								}
								else
								{
									op3Text += stringRead;
									op3Text += "\n";

									WriteToConsole("keep line = " + stringRead, false, true);
								}

								if (endCapPrevCount <= 0)
								{
									removeEndCapPrev = false;
								}
							}
							else if (removeEndCapNext)
							{
								if (stringReadNoSpace.ToLower().Contains("{"))
								{
									++endCapNextCount;
								}
								else if (stringReadNoSpace.ToLower().Contains("}"))
								{
									--endCapNextCount;
								}

								if (endCapNextCount == 2 && stringReadNoSpace.ToLower().Contains("{"))
								{
									op3Text += "\t{\n";
									op3Text += "\t\tlod-distance " + cullDist;
									op3Text += "\n";
									op3Text += "\t\thigh-detail\n";
									op3Text += "\t\t{\n";
								}
								else if (endCapNextCount == 1 && stringReadNoSpace.ToLower().Contains("}"))
								{
									op3Text += "\t\t}\n";
									op3Text += "\n";
									op3Text += "\t\tlow-detail\n";
									op3Text += "\t\t{\n";
									op3Text += "\t\t}\n";
									op3Text += "\t}\n";
								}
								else
								{
									op3Text += stringRead;
									op3Text += "\n";

									WriteToConsole("keep line = " + stringRead, false, true);
								}

								if (endCapNextCount <= 0)
								{
									removeEndCapNext = false;
								}
							}
							else if (stringReadNoSpace.ToLower().Contains("category-region") && !exceptUsernameOnly)
							{
								string tempRegion = stringReadNoSpace;

								// Strips the tag name and "-29" down to "-0" index suffixes, the
								// longest first, then the quotes, so numbered region tags combine
								// into one semicolon list.
								for (int i = 29; i >= 0; i--)
								{
									tempRegion = tempRegion.Replace("category-region", string.Empty);
									tempRegion = tempRegion.Replace("-" + i, string.Empty);
								}
								tempRegion = tempRegion.Replace(@"""", string.Empty);

								// Values join with semicolons, so category-region-0 "AU" and
								// category-region-1 "NZ" give AU;NZ, written once at the end.
								if (string.IsNullOrEmpty(categoryRegion))
								{
									categoryRegion += tempRegion;
								}
								else
								{
									categoryRegion += ";";
									categoryRegion += tempRegion;
								}

								WriteToConsole("cateogryRegion appended = " + categoryRegion, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("kind") && stringReadNoSpace.ToLower().Contains("bridge") && !stringReadNoSpace.ToLower().Contains("bridgetrack") && !exceptUsernameOnly)
							{
								op3Text += "kind \"track\"";
								op3Text += "\n";
								WriteToConsole("replaced kind bridge with kind track", false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("description") && !exceptUsernameOnly2)
							{
								// A description that opens a quote without closing it is extended
								// with following lines until two quotes are seen or 101 more lines
								// were read. It is held back and written at the end.
								description = stringRead;
								WriteToConsole("description found = " + description, false, true);

								int numOfQuotes = description.Split('"').Length - 1;
								WriteToConsole("numq = " + numOfQuotes, false, true);

								if (numOfQuotes <= 0)
								{

								}
								else
								{
									int index = 0;
									while (numOfQuotes <= 1 && index <= 100)
									{
										stringRead = reader.ReadLine();

										WriteToConsole("ReadLine: " + stringRead, false, true);

										description += stringRead;
										WriteToConsole("more description found = " + description, false, true);
										numOfQuotes = description.Split('"').Length - 1;
										WriteToConsole("numq = " + numOfQuotes, false, true);
										index++;
									}
								}
							}
							else if ((stringReadNoSpace.Length >= 3) && stringReadNoSpace.ToLower()[0] == 'u' && stringReadNoSpace.ToLower()[1] == 's' && stringReadNoSpace.ToLower()[2] == 'e' && !exceptUsernameOnly)
							{
								username = stringRead;
								username = username.Substring(3, username.Length - 3);
								username = username.TrimStart(' ');
								username = username.Replace("\"", string.Empty);
								WriteToConsole("description found = " + description, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("isroad") && !exceptUsernameOnly)
							{
								hasRoadFilename = true;

								op3Text += stringRead;
								op3Text += "\n";
								WriteToConsole("keep line = " + stringRead, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("istrack") && !exceptUsernameOnly)
							{
								hasTrackFilename = true;

								op3Text += stringRead;
								op3Text += "\n";
								WriteToConsole("keep line = " + stringRead, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("category-era") && !exceptUsernameOnly)
							{
								string tempEra = stringReadNoSpace;

								for (int i = 29; i >= 0; i--)
								{
									tempEra = tempEra.Replace("category-era", string.Empty);
									tempEra = tempEra.Replace("-" + i, string.Empty);
								}
								tempEra = tempEra.Replace(@"""", string.Empty);

								if (string.IsNullOrEmpty(categoryEra))
								{
									categoryEra += tempEra;
								}
								else
								{
									categoryEra += ";";
									categoryEra += tempEra;
								}

								// Each era gets an 's' when the joined text does not end in one,
								// so 1990 then 2000 give 1990s;2000s.
								if (categoryEra.Length > 0 && categoryEra.Substring(categoryEra.Length - 1, 1) != "s")
								{
									categoryEra += "s";
								}

								WriteToConsole("categoryEra appended = " + categoryEra, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("asset-filename") && !exceptUsernameOnly)
							{
								// The value starts one character after the tag name in the
								// lowercased original line, so the tag must open the line.
								// asset-filename "Fence01" gives fence01.
								string parsedFilename = stringRead.ToLower().Substring("asset-filename".Length + 1, stringRead.Length - ("asset-filename".Length) - 1);
								parsedFilename = parsedFilename.Replace("\"", string.Empty);
								parsedFilename = parsedFilename.Replace("\t", string.Empty);
								parsedFilename = parsedFilename.TrimStart(' ');
								WriteToConsole("asset-filename filename = " + parsedFilename, false, true);
								assetFilename = parsedFilename;
							}
							else if (stringReadNoSpace.ToLower().Contains("initiator") && !exceptUsernameOnly)
							{
								// Initiator and terminator names are parsed the same way. They
								// become end-cap meshes at name/name.im in a generated mesh-table.
								string parsedFilename = stringRead.ToLower().Substring("initiator".Length + 1, stringRead.Length - ("initiator".Length) - 1);
								parsedFilename = parsedFilename.Replace("\"", string.Empty);
								parsedFilename = parsedFilename.Replace("\t", string.Empty);
								parsedFilename = parsedFilename.TrimStart(' ');
								WriteToConsole("initiator filename = " + parsedFilename, false, true);
								initiatorFilename = parsedFilename;
							}
							else if (stringReadNoSpace.ToLower().Contains("terminator") && !exceptUsernameOnly)
							{
								string parsedFilename = stringRead.ToLower().Substring("terminator".Length + 1, stringRead.Length - ("terminator".Length) - 1);
								parsedFilename = parsedFilename.Replace("\"", string.Empty);
								parsedFilename = parsedFilename.Replace("\t", string.Empty);
								parsedFilename = parsedFilename.TrimStart(' ');
								WriteToConsole("terminator filename = " + parsedFilename, false, true);
								terminatorFilename = parsedFilename;
							}
							else if (stringReadNoSpace.ToLower().Contains("endlength") && !exceptUsernameOnly)
							{
								string t_endLength = stringReadNoSpace.ToLower().Replace("endlength", string.Empty);
								t_endLength = t_endLength.Replace("\"", string.Empty);
								float.TryParse(t_endLength, out endLength);
								WriteToConsole("endLength = " + endLength, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("height") && !inThumbnails && !exceptUsernameOnly)
							{
								string t_heightOffset = stringReadNoSpace.ToLower().Replace("height", string.Empty);
								t_heightOffset = t_heightOffset.Replace("\"", string.Empty);
								float.TryParse(t_heightOffset, out heightOffset);
								WriteToConsole("heightOffset = " + heightOffset, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("trainz-build") && !exceptUsernameOnly)
							{
								string newTrainzBuild = stringReadNoSpace.ToLower().Replace("trainz-build", string.Empty);
								newTrainzBuild = newTrainzBuild.Replace("\"", string.Empty);

								float newTrainzBuildNumTemp = 0;
								float.TryParse(newTrainzBuild, out newTrainzBuildNumTemp);

								if (newTrainzBuildNumTemp > newTrainzBuildNum)
								{
									newTrainzBuildNum = newTrainzBuildNumTemp;
								}
							}
							else if ((stringReadNoSpace.Length >= 3) && stringReadNoSpace.ToLower()[0] == 'r' && stringReadNoSpace.ToLower()[1] == 'e' && stringReadNoSpace.ToLower()[2] == 'm' && !exceptUsernameOnly)
							{
								// remove these lines
								WriteToConsole("remove line = " + stringRead, false, true);
							}
							else if ((stringReadNoSpace.Length >= 4) && stringReadNoSpace.ToLower()[0] == 'n' && stringReadNoSpace.ToLower()[1] == 'a' && stringReadNoSpace.ToLower()[2] == 'm' && stringReadNoSpace.ToLower()[3] == 'e' && !exceptUsernameOnly)
							{
								// remove these lines
								WriteToConsole("remove line = " + stringRead, false, true);
							}
							else if (stringReadNoSpace.ToLower().Contains("width") && !exceptUsernameOnly && !inThumbnails ||
								stringReadNoSpace.ToLower().Contains("bendy") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("grounded") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("light") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("repeats") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("upright") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("region") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("rgb") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("bridgetrack") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("uncached_alphas") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("unit_mesh") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("trackoffsets") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("divider") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("casts_shadows") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("shadows") && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("thumbnail") && !stringReadNoSpace.ToLower().Contains("thumbnails") && !stringReadNoSpace.ToLower().Contains("image") && !inThumbnails && !exceptUsernameOnly ||
								stringReadNoSpace.ToLower().Contains("type") && !exceptUsernameOnly)
							{
								WriteToConsole("remove line = " + stringRead, false, true);
							}
							else
							{
								op3Text += stringRead;
								op3Text += "\n";

								WriteToConsole("keep line = " + stringRead, false, true);
							}

							// These checks run after the line was handled, so the tag line itself
							// has already been treated and copying starts from the next line.
							// isTrack and the end-cap flags also stop the default blocks from
							// being appended.
							if (stringReadNoSpace.ToLower().Contains("track") && !stringReadNoSpace.ToLower().Contains("asset-filename") && !stringReadNoSpace.ToLower().Contains("kind") && !stringReadNoSpace.ToLower().Contains("type") && !stringReadNoSpace.ToLower().Contains("trackoffsets") && !stringReadNoSpace.ToLower().Contains("istrack") && !exceptUsernameOnly)
							{
								removeTrack = true;
								isTrack = true;
							}

							if (stringReadNoSpace.ToLower().Contains("endcap-next") && !exceptUsernameOnly)
							{
								removeEndCapNext = true;
								isEndCapNext = true;
							}

							if (stringReadNoSpace.ToLower().Contains("endcap-prev") && !exceptUsernameOnly)
							{
								removeEndCapPrev = true;
								isEndCapPrev = true;
							}
						}
					}
				}

				// If no transitions line was replaced, one is added at the end under the same
				// conditions.
				if (m_dropdownConfigUpdateOptions.value == 0 && !lodTransAdded && !string.IsNullOrEmpty(m_lodTransitionsConfigUpdate.text) && trainzBuildUpdatingVal >= 4.6f)
				{
					output = output + "mesh-table-lod-transition-distances\t\t" + m_lodTransitionsConfigUpdate.text + "\n";
					output += "\n";
				}

				// The converted file is the kept lines followed by defaults and collected values.
				// These are istrack and isroad 0 when missing, the highest build, the joined
				// region and era, and the description with ' use <username>' placed before its
				// closing quote.
				if (m_dropdownConfigUpdateOptions.value == 2)
				{
					output += op3Text;

					if (!hasTrackFilename)
					{
						output += "istrack 0";
						output += "\n";
					}

					if (!hasRoadFilename)
					{
						output += "isroad 0";
						output += "\n";
					}

					output += "trainz-build " + newTrainzBuildNum;
					output += "\n";

					if (!string.IsNullOrEmpty(categoryRegion))
					{
						output += "category-region \"" + categoryRegion + "\"";
						output += "\n";
					}

					if (!string.IsNullOrEmpty(categoryEra))
					{
						output += "category-era \"" + categoryEra + "\"";
						output += "\n";
					}

					if (!string.IsNullOrEmpty(username))
					{
						output += description.Substring(0, description.Length - 1) + " use " + username + "\"";
					}
					else
					{
						output += description;
					}

					output += "\n";

					// mesh-table
					if (!hasMeshTable)
					{
						// Without a mesh-table, one is generated from asset-filename, or 'default'
						// when there is none. End-cap meshes are added for any initiator and
						// terminator.
						if (string.IsNullOrEmpty(assetFilename))
						{
							assetFilename = "default";
						}

						output += "mesh-table\n";
						output += "{\n";
						output += "\tspline\n";
						output += "\t{\n";
						output += "\t\tmesh \"" + assetFilename + ".im\"\n";
						output += "\t\tauto-create 1\n";
						output += "\t}\n";

						if (!string.IsNullOrEmpty(initiatorFilename))
						{
							output += "\tendcap_prev\n";
							output += "\t{\n";
							output += "\t\tmesh \"" + initiatorFilename + "/" + initiatorFilename + ".im\"\n";
							output += "\t\tauto-create 1\n";
							output += "\t}\n";
						}

						if (!string.IsNullOrEmpty(terminatorFilename))
						{
							output += "\tendcap_next\n";
							output += "\t{\n";
							output += "\t\tmesh \"" + terminatorFilename + "/" + terminatorFilename + ".im\"\n";
							output += "\t\tauto-create 1\n";
							output += "\t}\n";
						}

						output += "}\n";
					}

					// Without a track block, one is generated from the collected spline length and
					// height offset, with a single high-detail level at the cull distance.
					if (!isTrack)
					{
						output += "\n";

						output += "track\n";
						output += "{\n";
						output += "\tmesh-length " + splineLength + "\n";
						output += "\tadjust-cross-section-to-ground 1\n";

						if (heightOffset == 0)
						{
							output += "\tadjust-height-to-ground-offset 0\n";
						}
						else
						{
							output += "\tadjust-height-to-ground-offset " + heightOffset + "\n";
						}

						output += "\tuse-superelevation 0\n";

						output += "\n";

						output += "\ttrack-lod-tree\n";
						output += "\t{\n";
						output += "\t\tlod-distance " + cullDist;
						output += "\n";
						output += "\t\thigh-detail\n";
						output += "\t\t{\n";
						output += "\t\t\tmesh \"spline\"\n";
						output += "\t\t}\n";

						output += "\n";

						output += "\t\tlow-detail\n";
						output += "\t\t{\n";
						output += "\t\t}\n";
						output += "\t}\n";
						output += "}\n";
					}

					if (!isEndCapPrev && !string.IsNullOrEmpty(initiatorFilename))
					{
						// An end length of 0 or less becomes 1. The same value serves both end
						// caps.
						if (endLength <= 0)
						{
							endLength = 1;
						}

						output += "\n";

						output += "endcap-prev\n";
						output += "{\n";
						output += "\tmesh-length " + endLength + "\n";
						output += "\n";
						output += "\ttrack-lod-tree\n";
						output += "\t{\n";
						output += "\t\tlod-distance " + cullDist;
						output += "\n";
						output += "\t\thigh-detail\n";
						output += "\t\t{\n";
						output += "\t\t\tmesh \"endcap_prev\"\n";
						output += "\t\t}\n";

						output += "\n";

						output += "\t\tlow-detail\n";
						output += "\t\t{\n";
						output += "\t\t}\n";
						output += "\t}\n";
						output += "}\n";
					}

					if (!isEndCapNext && !string.IsNullOrEmpty(terminatorFilename))
					{
						if (endLength <= 0)
						{
							endLength = 1;
						}

						output += "\n";

						output += "endcap-next\n";
						output += "{\n";
						output += "\tmesh-length " + endLength + "\n";
						output += "\n";
						output += "\ttrack-lod-tree\n";
						output += "\t{\n";
						output += "\t\tlod-distance " + cullDist;
						output += "\n";
						output += "\t\thigh-detail\n";
						output += "\t\t{\n";
						output += "\t\t\tmesh \"endcap_next\"\n";
						output += "\t\t}\n";

						output += "\n";

						output += "\t\tlow-detail\n";
						output += "\t\t{\n";
						output += "\t\t}\n";
						output += "\t}\n";
						output += "}\n";
					}
				}

				reader.Close();

				WriteToConsole("Finished parsing " + filename, false, true);

				// write to new file
				WriteToConsole("Writing new file for " + filename, false, true);

				// The original file is overwritten. A read-only file is skipped inside WriteToFile
				// with a warning, and any write exception is caught here so the remaining files
				// still run.
				try
				{
					WriteToFile(filename, output);
				}
				catch
				{
					WriteToConsole(filename + " is protected. File can't be updated at this time.", false, true);
				}

			}

			WriteToConsole("Finished " + filename, false, true);
		}
	}

	/// <summary>
	/// Lists obsolete asset folders in three passes over all subfolders of a_dir, reading KUID
	/// numbers from space-separated folder names. The first pass collects all names and the number
	/// pairs of kuid2 folders. The second lists plain kuid folders whose name contains such a pair.
	/// The third lists kuid2 folders for which a folder with the next version exists. The result
	/// goes to obsolete_original_kuids.txt in a_dir.
	/// </summary>
	void ProcessFilesP4FindObsoleteAssets(string a_dir)
	{
		string output = string.Empty;
		List<string> allOriginalDirs = new List<string>();
		List<string> allKuids = new List<string>();
		List<string> addedKuids = new List<string>();

		// ORIGINAL KUID FOLDERS
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			// Every folder name is kept for the version lookup in the third pass.
			allKuids.Add(dirCull);

			// kuid
			// remove the kuid keyword inside the string
			if (dirCull.ToLower().Contains("kuid2"))
			{
				dirCull = dirCull.Replace("kuid2", string.Empty);
				dirCull = dirCull.Replace("kuid", string.Empty);

				if (m_debug)
				{
					print("dirCullA Replace KUID/2: " + dirCull);
				}
				// Finds the third space after "kuid2" is removed, to cut off the version. For
				// example, " 1 2 3 rest" is cut to " 1 2". A name with fewer spaces is kept whole.
				int pos1 = dirCull.IndexOf(' ');
				pos1 = dirCull.IndexOf(' ', pos1 + 1);
				pos1 = dirCull.IndexOf(' ', pos1 + 1);
				if (pos1 < 0)
				{
					pos1 = dirCull.Length;
				}

				if (m_debug)
				{
					print("pos1: " + pos1);
				}

				dirCull = dirCull.Substring(0, pos1);

				if (m_debug)
				{
					print("dirCullA2: " + dirCull);
				}

				allOriginalDirs.Add(dirCull);
			}
		}

		// OBSOLETE ORIGINAL ASSETS - based on existing versions already submitted 
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			// A plain kuid folder counts when its name contains a pair taken from a kuid2 folder,
			// so 'kuid 12345 777 Oak' contains ' 12345 777'. addedKuids is checked before the
			// folder is listed.
			if (!dirCull.ToLower().Contains("kuid2") && dirCull.ToLower().Contains("kuid"))
			{
				for (int d = 0; d < allOriginalDirs.Count; d++)
				{
					if (dirCull.ToLower().Contains(allOriginalDirs[d].ToLower()))
					{
						bool addIt = true;
						for (int cH = 0; cH < addedKuids.Count; cH++)
						{
							if (dirCull.ToLower() == addedKuids[cH])
							{
								addIt = false;
								break;
							}
						}

						if (addIt)
						{
							addedKuids.Add(dirCull);
							output += dir + @"\" + "\n";
						}
					}
				}
			}
		}
		
		// OBSOLETE KUIDS - based on existing versions already submitted 
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));

			// kuid
			// remove the kuid keyword inside the string
			if (dirCull.ToLower().Contains("kuid2"))
			{
				// For 'kuid2 12345 777 3 Oak', the spaces sit at 5, 11, 15 and 17. The version
				// text is ' 3', parsed as 3, and the comparison text is ' 12345 777'. The
				// Substring lengths reduce to the gaps between those spaces.
				int pos1 = dirCull.IndexOf(' ', 0);
				int pos2 = dirCull.IndexOf(' ', pos1 + 1);
				int pos3 = dirCull.IndexOf(' ', pos2 + 1);
				int pos4 = dirCull.IndexOf(' ', pos3 + 1);
				// A name with no version is skipped, as one with version 0 is below.
				if (pos3 < 0)
				{
					continue;
				}
				// A name with no text after the version ends with it.
				if (pos4 < 0)
				{
					pos4 = dirCull.Length;
				}

				int versionDif = pos4 - pos3;
				int kuidComparisonDif = pos3 - pos1;

				string version = dirCull.Substring(pos3, (dirCull.Length - (dirCull.Length - versionDif)));
				int versionInt = 0;

				int.TryParse(version, out versionInt);

				string kuidComparison = dirCull.Substring(pos1, (dirCull.Length - (dirCull.Length - kuidComparisonDif)));

				if (versionInt == 0)
				{
					continue;
				}

				for (int d = 0; d < allKuids.Count; d++)
				{
					// The folder is listed when any folder name contains the same pair followed by
					// the next version, here ' 12345 777 4'.
					if (allKuids[d].ToLower().Contains(kuidComparison + " " + (versionInt + 1)))
					{
						addedKuids.Add(dirCull);
						output += dir + @"\" + "\n";
					}
				}
			}
		}

		WriteToFile(a_dir + @"\obsolete_original_kuids.txt", output);

		WriteToConsole("Finished " + a_dir, false, true);
	}

	/// <summary>
	/// Incremental form of the obsolete search used for the P4 file listing. It runs the same three
	/// passes, yielding after folders and comparisons so the UI keeps drawing. Folders are recorded
	/// relative to a_dir, a later version up to 14 ahead counts, and every file inside the found
	/// folders is listed. It clears m_processingFunc at the end so ProcessCompile can finish.
	/// </summary>
	IEnumerator ProcessFilesP4PrevKuidRemovalLines(string a_dir)
	{
		string output = string.Empty;
		List<string> allOriginalDirs = new List<string>();
		List<string> allKuids = new List<string>();
		List<string> addedKuids = new List<string>();

		// progress bar
		m_progressBar.value = 0.0f;

		int dirCount = Directory.GetDirectories(a_dir, "*", SearchOption.AllDirectories).Length;

		print("dirCount: " + dirCount);

		// Each of the three passes steps the bar once per folder. With 40 folders there are 120
		// steps, and the first pass ends at one third.
		dirCount *= 3;

		float dirCountIndex = 0;

		print("GETTING KUIDS");

		// ORIGINAL KUID FOLDERS
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			dirCountIndex += 1;
			m_progressBar.value = Mathf.Clamp(dirCountIndex / dirCount, 0.0f, 1.0f);

			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			allKuids.Add(dirCull);

			// kuid
			// remove the kuid keyword inside the string
			if (dirCull.ToLower().Contains("kuid2"))
			{
				dirCull = dirCull.Replace("kuid2", string.Empty);
				dirCull = dirCull.Replace("kuid", string.Empty);

				if (m_debug)
				{
					print("dirCullA Replace KUID/2: " + dirCull);
				}
				// A name with fewer spaces is kept whole.
				int pos1 = dirCull.IndexOf(' ');
				pos1 = dirCull.IndexOf(' ', pos1 + 1);
				pos1 = dirCull.IndexOf(' ', pos1 + 1);
				if (pos1 < 0)
				{
					pos1 = dirCull.Length;
				}

				if (m_debug)
				{
					print("pos1: " + pos1);
				}

				dirCull = dirCull.Substring(0, pos1);

				if (m_debug)
				{
					print("dirCullA2: " + dirCull);
				}

				allOriginalDirs.Add(dirCull);
			}

			yield return null;
		}

		print("CHECKING FOR OBSOLETE ORIGINAL KUIDS");

		// OBSOLETE ORIGINAL ASSETS - based on existing versions already submitted 
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			dirCountIndex += 1;
			m_progressBar.value = Mathf.Clamp(dirCountIndex / dirCount, 0.0f, 1.0f);

			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			if (!dirCull.ToLower().Contains("kuid2") && dirCull.ToLower().Contains("kuid"))
			{
				int d = 0;
				while(d < allOriginalDirs.Count)
				{
					print(d);
					print("checking if " + dirCull.ToLower() + " contains " + allOriginalDirs[d].ToLower());
					if (dirCull.ToLower().Contains(allOriginalDirs[d].ToLower()))
					{
						bool addIt = true;
						if (addIt)
						{
							// Folders are recorded by path relative to a_dir, such as \sub\kuid
							// 12345 777 Oak. A folder can be added more than once, and Distinct
							// below removes repeats.
							dirCull = dir.Substring(a_dir.Length, (dir.Length - a_dir.Length));
							addedKuids.Add(dirCull);

							if (m_debug)
							{
								print(dirCull + " added to cull list");
							}
						}
					}

					yield return null;
					d++;
				}
			}

			yield return null;
		}

		print("CHECKING FOR OBSOLETE KUIDS");

		// OBSOLETE KUIDS - based on existing versions already submitted 
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			dirCountIndex += 1;
			m_progressBar.value = Mathf.Clamp(dirCountIndex / dirCount, 0.0f, 1.0f);

			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			string dirCull = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1, (dir.Length - (dir.LastIndexOf(Path.DirectorySeparatorChar) + 1)));

			// kuid
			// remove the kuid keyword inside the string
			if (dirCull.ToLower().Contains("kuid2"))
			{
				int pos1 = dirCull.IndexOf(' ', 0);
				int pos2 = dirCull.IndexOf(' ', pos1 + 1);
				int pos3 = dirCull.IndexOf(' ', pos2 + 1);
				int pos4 = dirCull.IndexOf(' ', pos3 + 1);
				// A name with no version is skipped, as one with version 0 is below.
				if (pos3 < 0)
				{
					continue;
				}
				// A name with no text after the version ends with it.
				if (pos4 < 0)
				{
					pos4 = dirCull.Length;
				}

				int versionDif = pos4 - pos3;
				// Both gaps are clamped at zero so Substring never gets a negative length.
				if(versionDif < 0)
				{
					versionDif = 0;
				}
				int kuidComparisonDif = pos3 - pos1;
				if (kuidComparisonDif < 0)
				{
					kuidComparisonDif = 0;
				}

				string version = dirCull.Substring(pos3, (dirCull.Length - (dirCull.Length - versionDif)));
				int versionInt = 0;

				int.TryParse(version, out versionInt);

				string kuidComparison = dirCull.Substring(pos1, (dirCull.Length - (dirCull.Length - kuidComparisonDif)));

				if (versionInt == 0)
				{
					continue;
				}

				int d = 0;
				while(d < allKuids.Count)
				{
					if (allKuids[d].ToLower().Contains(kuidComparison))
					{
						// A folder is listed when some name holds the pair followed by any version
						// from one to fourteen above its own.
						for (int v = 1; v < 15; v++)
						{
							if (allKuids[d].ToLower().Contains(kuidComparison + " " + (versionInt + v)))
							{
								dirCull = dir.Substring(a_dir.Length, (dir.Length - a_dir.Length));
								addedKuids.Add(dirCull);

								if (m_debug)
								{
									print(dirCull + " added to cull list");
								}
								break;
							}

							yield return null;
						}
					}

					yield return null;
					d++;
				}
			}
			yield return null;
		}

		// Removes folders added more than once by the second and third passes.
		var distinct = addedKuids.Distinct();

		print("WRITTING OUT LIST TO CULL");

		foreach(string kuid in distinct)
		{
			// a_dir plus the relative path rebuilds the folder path. Every file in it and in its
			// subfolders is written, one per line.
			string fullPath = a_dir + kuid + @"\";
			foreach(string filename in Directory.GetFiles(fullPath))
			{
				output = output + filename + "\n";
				yield return null;
			}

			foreach (string dir in Directory.GetDirectories(fullPath, "*.*", SearchOption.AllDirectories))
			{
				foreach (string filename in Directory.GetFiles(dir))
				{
					output = output + filename + "\n";
					yield return null;
				}
				yield return null;
			}

			yield return null;
		}

		WriteToFile(a_dir + @"\obsolete_original_kuids.txt", output);

		WriteToConsole("Finished " + a_dir, false, true);

		// Releases ProcessCompile, which polls this flag.
		m_processingFunc = false;
	}
	#endregion

	#region new tools
	/// <summary>
	/// Copies the .fbx and .im files directly in a_dir, not in subfolders. Files whose name
	/// contains the search string go to folderA and the rest to folderB. Case is ignored unless the
	/// case toggle is on and assigned. In preview only the target paths are listed.
	/// </summary>
	void ProcessFilesFBXManipulationSplit(string a_dir)
	{
		WriteToConsole("\n\nDIR: " + a_dir, false, true);

		if (m_debug)
		{
			print("parsing DIR count: " + Directory.GetFiles(a_dir).Length);
		}

		List<string> folderAStr = new List<string>();
		List<string> folderBStr = new List<string>();

		foreach (string filename in Directory.GetFiles(a_dir))
		{
			string filenameExcDir = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1, (filename.Length - (filename.LastIndexOf(Path.DirectorySeparatorChar) + 1)));

			if (!filenameExcDir.ToLower().Contains(".fbx") && !filenameExcDir.ToLower().Contains(".im"))
			{
				continue;
			}

			string sourceString = filenameExcDir;
			string searchString = m_fbxManipulationString.text;

			WriteToConsole("sourceString: " + sourceString + " contains(" + searchString + ")", false, true);

			if (!m_fbxManipulationCaseSensative || !m_fbxManipulationCaseSensative.isOn)
			{
				sourceString = sourceString.ToLower();
				searchString = searchString.ToLower();
			}

			if (sourceString.Contains(searchString))
			{
				folderAStr.Add(filename);
				WriteToConsole("folderA.Add (filepath): " + filename, false, true);
			}
			else
			{
				folderBStr.Add(filename);
				WriteToConsole("folderB.Add (filepath): " + filename, false, true);
			}
		}

		string outputDir = a_dir + @"\folderA\";
		CreateDirectory(outputDir);

		string tempOutput = string.Empty;
		for (int aStrIndex = 0; aStrIndex < folderAStr.Count; aStrIndex++)
		{
			string filenameExcDir = folderAStr[aStrIndex].Substring(folderAStr[aStrIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1, (folderAStr[aStrIndex].Length - (folderAStr[aStrIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			WriteToConsole("copy: " + folderAStr[aStrIndex] + " to: " + outputDir + filenameExcDir, false, true);
			if (!m_isPreview)
			{
				// File.Copy without overwrite throws if a target already exists, which ends the
				// pass through ProcessDirectory's catch. Files copied earlier remain.
				File.Copy(folderAStr[aStrIndex], outputDir + filenameExcDir);
			}
			else
			{
				tempOutput = tempOutput + outputDir + filenameExcDir + "\n";
			}
		}

		outputDir = a_dir + @"\folderB\";
		CreateDirectory(outputDir);

		for (int bStrIndex = 0; bStrIndex < folderBStr.Count; bStrIndex++)
		{
			string filenameExcDir = folderBStr[bStrIndex].Substring(folderBStr[bStrIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1, (folderBStr[bStrIndex].Length - (folderBStr[bStrIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1)));
			WriteToConsole("copy: " + folderBStr[bStrIndex] + " to: " + outputDir + filenameExcDir, false, true);
			if (!m_isPreview)
			{
				File.Copy(folderBStr[bStrIndex], outputDir + filenameExcDir);
			}
			else
			{
				tempOutput = tempOutput + outputDir + filenameExcDir + "\n";
			}
		}

		// a_dir serves only as the heading of the preview block, since in preview WriteToFile
		// writes nothing to disk.
		if (m_isPreview)
		{
			// write out a temp filelist
			WriteToFile(a_dir, tempOutput);
		}

		WriteToConsole("Finished FBX Manipulation - Split", false, true);
	}

	/// <summary>
	/// Compares two comma-separated KUID lists and writes the entries of A not found in B, then
	/// those of B not found in A. The result is one comma-separated list in
	/// kuids_not_found_in_both_lists.txt in a_dir. With the any-version toggle, only the two
	/// numbers must match; otherwise the whole entry must appear inside an entry of the other list.
	/// </summary>
	void ProcessFilesKUIDManipulationNotInBothLists(string a_dir)
	{
		string output = string.Empty;

		string[] kuidArrayA = Regex.Split(m_kuidManipListA.text, ",");
		string[] kuidArrayB = Regex.Split(m_kuidManipListB.text, ",");

		foreach (string kuidA in kuidArrayA)
		{
			if (string.IsNullOrEmpty(kuidA))
			{
				continue;
			}

			bool foundKuid = false;

			WriteToConsole("\nkuidA: " + kuidA, false, true);

			// For <kuid2:12345:777:3>, part 0 is <kuid2, part 1 is 12345, part 2 is 777 and part 3
			// is 3> including the bracket. For <kuid:12345:777>, part 2 ends at the bracket. Parts
			// 0 and 3 are only logged.
			string kuidAPart0 = kuidA.Substring(0, kuidA.IndexOf(':', 0));
			WriteToConsole("kuidAPart0: " + kuidAPart0, false, true);

			int pos1 = kuidA.IndexOf(':', 0) + 1;
			int pos2 = kuidA.IndexOf(':', pos1 + 1) - pos1;

			string kuidAPart1 = kuidA.Substring(pos1, pos2);

			WriteToConsole("\nkuidAPart1: " + kuidAPart1, false, true);

			int pos3 = kuidA.IndexOf(':', pos1 + 1) + 1;
			int pos4 = kuidA.IndexOf('>') - pos3;

			if (kuidA.ToLower().Contains("kuid2"))
			{
				pos4 = kuidA.IndexOf(':', pos3 + 1) - pos3;
			}

			string kuidAPart2 = kuidA.Substring(pos3, pos4);

			WriteToConsole("\nkuidAPart2: " + kuidAPart2, false, true);

			string kuidAPart3 = kuidA.Substring(pos3, (kuidA.IndexOf('>') - pos3 + 1));
			if (kuidA.ToLower().Contains("kuid2"))
			{
				int versionPos = kuidA.IndexOf(':', pos3 + 1) + 1;
				kuidAPart3 = kuidA.Substring(versionPos, (kuidA.IndexOf('>') - versionPos) + 1);
			}

			WriteToConsole("kuidAPart3: " + kuidAPart3, false, true);

			foreach (string kuidB in kuidArrayB)
			{
				if (m_kuidManipAnyVersion.isOn)
				{
					WriteToConsole(kuidB + "| :" + kuidAPart1 + ":" + kuidAPart2 + ">", false, true);
					WriteToConsole(kuidB + "| :" + kuidAPart1 + ":" + kuidAPart2 + ":", false, true);
					// Testing for ':12345:777>' or ':12345:777:' in a B entry matches both
					// <kuid:12345:777> and any <kuid2:12345:777:N>.
					if (kuidB.Contains(":" + kuidAPart1 + ":" + kuidAPart2 + ">") || kuidB.Contains(":" + kuidAPart1 + ":" + kuidAPart2 + ":"))
					{
						foundKuid = true;
						break;
					}
				}
				else if (kuidB.Contains(kuidA))
				{
					foundKuid = true;
					break;
				}
			}

			if (!foundKuid)
			{
				if (!string.IsNullOrEmpty(output))
				{
					output += ",";
				}

				output += kuidA;
			}
		}


		// Same test in the other direction, so an entry missing from either side appears once in
		// the output.
		foreach (string kuidB in kuidArrayB)
		{
			if (string.IsNullOrEmpty(kuidB))
			{
				continue;
			}

			bool foundKuid = false;

			WriteToConsole("\nkuidB: " + kuidB, false, true);

			string kuidBPart0 = kuidB.Substring(0, kuidB.IndexOf(':', 0));
			WriteToConsole("kuidBPart0: " + kuidBPart0, false, true);

			int pos1 = kuidB.IndexOf(':', 0) + 1;
			int pos2 = kuidB.IndexOf(':', pos1 + 1) - pos1;

			string kuidBPart1 = kuidB.Substring(pos1, pos2);

			WriteToConsole("\nkuidBPart1: " + kuidBPart1, false, true);

			int pos3 = kuidB.IndexOf(':', pos1 + 1) + 1;
			int pos4 = kuidB.IndexOf('>') - pos3;

			if (kuidB.ToLower().Contains("kuid2"))
			{
				pos4 = kuidB.IndexOf(':', pos3 + 1) - pos3;
			}

			string kuidBPart2 = kuidB.Substring(pos3, pos4);

			WriteToConsole("\nkuidBPart2: " + kuidBPart2, false, true);

			string kuidBPart3 = kuidB.Substring(pos3, (kuidB.IndexOf('>') - pos3 + 1));
			if (kuidB.ToLower().Contains("kuid2"))
			{
				int versionPos = kuidB.IndexOf(':', pos3 + 1) + 1;
				kuidBPart3 = kuidB.Substring(versionPos, (kuidB.IndexOf('>') - versionPos) + 1);
			}

			WriteToConsole("kuidBPart3: " + kuidBPart3, false, true);

			foreach (string kuidA in kuidArrayA)
			{
				if (m_kuidManipAnyVersion.isOn)
				{
					WriteToConsole(kuidA + "| :" + kuidBPart1 + ":" + kuidBPart2 + ">", false, true);
					WriteToConsole(kuidA + "| :" + kuidBPart1 + ":" + kuidBPart2 + ":", false, true);
					if (kuidA.Contains(":" + kuidBPart1 + ":" + kuidBPart2 + ">") || kuidA.Contains(":" + kuidBPart1 + ":" + kuidBPart2 + ":"))
					{
						foundKuid = true;
						break;
					}
				}
				else if (kuidA.Contains(kuidB))
				{
					foundKuid = true;
					break;
				}
			}

			if (!foundKuid)
			{
				if (!string.IsNullOrEmpty(output))
				{
					output += ",";
				}

				output += kuidB;
			}
		}

		WriteToFile(a_dir + @"\kuids_not_found_in_both_lists.txt", output);

		WriteToConsole("Finished " + a_dir, false, true);
	}

	/// <summary>
	/// Walks the whole tree. With the toggle off, files matching any comma-separated string are
	/// deleted; with it on, matching files are kept and the rest deleted. An empty search string
	/// deletes nothing. Read-only files are skipped. Preview only lists the outcome.
	/// </summary>
	void ProcessFilesDeleteFiles(string a_dir)
	{
		WriteToConsole("\n\nDIR: " + a_dir, false, true);

		if (m_debug)
		{
			print("parsing DIR count: " + Directory.GetFiles(a_dir).Length);
		}

		// Empty strings, from an empty field or a stray comma, would match every file name.
		string[] searchStrings = Regex.Split(m_fbxManipulationString.text, ",").Where(s => s.Length > 0).ToArray();

		if (searchStrings.Length == 0)
		{
			WriteToConsole("Search string empty, please provide a comma separated string. No files deleted", false, true);
			return;
		}

		string filenamesToCull = string.Empty;

		foreach (string filename in Directory.GetFiles(a_dir))
		{
			// cull starts as 'no term matched' and is flipped when the keep toggle is off. With
			// terms lod0n,lod1n, tree_lod0n.fbx is deleted with the toggle off and kept with it
			// on.
			bool cull = true;
			for(int i = 0; i < searchStrings.Length; i++)
			{
				string sourceString = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
				string searchString = searchStrings[i];

				if (!m_fbxManipulationCaseSensative.isOn)
				{
					sourceString = sourceString.ToLower();
					searchString = searchStrings[i].ToLower();
				}

				if (sourceString.Contains(searchString))
				{
					cull = false;
					break;
				}
			}

			if (!m_dontDeleteIfMatched.isOn)
			{
				cull = !cull;
			}

			// Read-only files are reported and left in place, whatever the match result.
			bool isReadOnly = false;
			if (File.Exists(filename))
			{
				FileInfo f = new FileInfo(filename);
				isReadOnly = f.IsReadOnly;
			}

			if (!isReadOnly)
			{
				if (cull)
				{
					WriteToConsole("deleting " + filename, false, true);
					if (!m_isPreview)
					{
						File.Delete(filename);
					}
					else
					{
						filenamesToCull = filenamesToCull + "deleting" + filename + "\n";
					}
				}
				else
				{
					WriteToConsole("keeping " + filename, false, true);
					if (m_isPreview)
					{
						filenamesToCull = filenamesToCull + "keeping" + filename + "\n";
					}
				}
			}
			else
			{
				WriteToConsole("WARNING - File (" + filename + ") is READ ONLY. Failed to access to file.", false, true);
			}
		}

		// Subfolders at any depth get the same treatment as the root files.
		foreach (string dir in Directory.GetDirectories(a_dir, "*.*", SearchOption.AllDirectories))
		{
			WriteToConsole("\n\nDIR: " + dir, false, true);

			if (m_debug)
			{
				print("parsing DIR count: " + Directory.GetFiles(dir).Length);
			}

			foreach (string filename in Directory.GetFiles(dir))
			{
				bool cull = true;
				for (int i = 0; i < searchStrings.Length; i++)
				{
					string sourceString = filename.Substring(filename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					string searchString = searchStrings[i];

					if (!m_fbxManipulationCaseSensative.isOn)
					{
						sourceString = sourceString.ToLower();
						searchString = searchStrings[i].ToLower();
					}

					if (sourceString.Contains(searchString))
					{
						cull = false;
						break;
					}
				}

				if (!m_dontDeleteIfMatched.isOn)
				{
					cull = !cull;
				}

				bool isReadOnly = false;
				if (File.Exists(filename))
				{
					FileInfo f = new FileInfo(filename);
					isReadOnly = f.IsReadOnly;
				}

				if (!isReadOnly)
				{
					if (cull)
					{
						WriteToConsole("deleting " + filename, false, true);
						if (!m_isPreview)
						{
							File.Delete(filename);
						}
						else
						{
							filenamesToCull = filenamesToCull + "deleting" + filename + "\n";
						}
					}
					else
					{
						WriteToConsole("keeping " + filename, false, true);
						if (m_isPreview)
						{
							filenamesToCull = filenamesToCull + "keeping" + filename + "\n";
						}
					}
				}
				else
				{
					WriteToConsole("WARNING - File (" + filename + ") is READ ONLY. Failed to access to file.", false, true);
				}
			}
		}

		if (m_isPreview)
		{
			// write out a temp filelist
			WriteToFile(a_dir, filenamesToCull);
		}

		WriteToConsole("Finished Delete Files", false, true);
	}
	#endregion

	#region processing utilities
	/// <summary>
	/// Stops all coroutines on this component, including ProcessCompile and the P4 coroutine, and
	/// clears the run flags so Compile accepts a new run.
	/// </summary>
	void Stop()
	{
		StopAllCoroutines();
		m_compiling = false;
		m_processingFunc = false;
		WriteToConsole("Processing ...STOPPED", false, true);
	}

	void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Appends a message with a trailing newline to the on-screen console while it is under
	/// m_charLimit, and grows the scroll content by m_charSpacerY per line. It echoes to the Unity
	/// log in debug and adds to the log buffer when a_writeOutputToFile is set. Because the newline
	/// is added first, 'done' splits into two lines and adds 40 at the default spacing.
	/// </summary>
	void WriteToConsole(string a_str, bool a_clear = false, bool a_writeOutputToFile = true)
	{
		if (a_clear)
		{
			ClearConsole();
		}

		a_str += "\n";

		// The cap is checked before appending, so the last message accepted can carry the text
		// past it. Later messages still reach the log buffer.
		if (m_console.text.Length < m_charLimit)
		{
			int lines = a_str.Split('\n').Length;

			float y = m_charSpacerY * lines + m_consoleContent.sizeDelta.y;
			m_consoleContent.sizeDelta = new Vector2(0.0f, y);

			m_console.text += a_str;
		}

		if (m_debug)
		{
			print(a_str);
		}

		if (a_writeOutputToFile)
		{
			m_writeConsoleOutput += a_str;
		}
	}

	/// <summary>
	/// Resets the console text, its content height to one line and its scrollbar. Compile's error
	/// messages go through here, so they replace the previous console text.
	/// </summary>
	void ClearConsole()
	{
		m_console.text = string.Empty;
		m_consoleContent.sizeDelta = new Vector2(0.0f, 20.0f);
		m_consoleScrollView.verticalScrollbar.value = 0.0f;
	}

	/// <summary>
	/// Saves the run's log buffer as log.txt in m_outputDir and empties it, so the next run's log
	/// starts fresh.
	/// </summary>
	IEnumerator WriteConsoleToFile()
	{
		CreateDirectory(m_outputDir);
		WriteToFile(m_outputDir + @"\log.txt", m_writeConsoleOutput);
		m_writeConsoleOutput = string.Empty;

		yield return null;
	}

	/// <summary>
	/// Single sink for generated text. It stores a_data in m_output for ProcessCompile's preview
	/// check, then either appends a labelled block to the preview window or writes the file,
	/// overwriting any existing one. It returns the writer, closed unless a_closeStream is false,
	/// in which case the caller must close it. It returns null in preview or when the file is
	/// read-only.
	/// </summary>
	StreamWriter WriteToFile(string a_path, string a_data, bool a_closeStream = true)
	{
		m_output = a_data;

		if (m_isPreview)
		{
			if(m_previewWindowConsole.text.Length + a_data.Length < m_charLimit)
			{
				// count lines
				int lines = a_data.Split('\n').Length;

				// Ten extra lines of height cover the banners. Data of three lines at the default
				// spacing grows the content by 260.
				float y = m_charSpacerY * (lines + 10) + m_previewWindowContent.sizeDelta.y;
				m_previewWindowContent.sizeDelta = new Vector2(0.0f, y);

				m_previewWindowConsole.text += "\n\n ------------------- START PREVIEW -------------------";
				m_previewWindowConsole.text += "\n\n --- " + a_path + "\n\n";
				m_previewWindowConsole.text += a_data;
				m_previewWindowConsole.text += "\n\n ------------------- END -----------------------------\n\n";

				m_previewWindowScrollView.verticalScrollbar.value = 0.0f;
			}
		}
		else
		{
			bool isReadOnly = false;
			if (File.Exists(a_path))
			{
				FileInfo f = new FileInfo(a_path);
				isReadOnly = f.IsReadOnly;
			}

			if (!isReadOnly)
			{
				StreamWriter writer = new StreamWriter(a_path);
				// WriteLine adds one newline after the data.
				writer.WriteLine(a_data);

				if (a_closeStream)
				{
					writer.Close();
				}

				return writer;
			}
			else
			{
				WriteToConsole("WARNING - File (" + a_path + ") is READ ONLY. Failed to write to file.", false, true);
			}
		}

		return null;
	}

	/// <summary>
	/// Outside preview, logs the path and creates the folder with any missing parent folders. An
	/// existing folder is left alone.
	/// </summary>
	void CreateDirectory(string a_dir)
	{
		if (!m_isPreview)
		{
			string outputPath = a_dir;
			WriteToConsole("output path: " + outputPath, false, true);

			if (!Directory.Exists(outputPath))
			{
				Directory.CreateDirectory(outputPath);
			}
		}
	}

	/// <summary>
	/// Copies a_dir\a_filename into a_outputDir, deleting an older copy first because File.Copy
	/// does not overwrite. The copy is skipped when a_outputDir equals a_dir plus a backslash, as
	/// in the ground-texture pass for a folder with its own thumbnail. In preview nothing is copied
	/// or logged.
	/// </summary>
	void CreateThumbnail(string a_dir, string a_filename, string a_outputDir)
	{
		if (!m_isPreview)
		{
			if (File.Exists(a_dir + @"\" + a_filename))
			{
				WriteToConsole("writing thumbnail image to " + a_dir, false, true);
				if (a_outputDir != a_dir + @"\")
				{
					if (File.Exists(a_outputDir + @"\" + a_filename))
					{
						File.Delete(a_outputDir + @"\" + a_filename);
					}

					File.Copy(a_dir + @"\" + a_filename, a_outputDir + @"\" + a_filename);
				}
			}
			else
			{
				WriteToConsole("WARNING - thumbnail.jpg not in root directory to copy", false, true);
			}
		}
	}
	#endregion

	#region update main dropdown and tooltips
	/// <summary>
	/// Shows the panel for the chosen primary mode and writes its help text, clearing the console
	/// and keeping that text out of log.txt. In generate config.txt mode it also shows or hides
	/// individual fields for the chosen kind. The groups and fields are used without null checks,
	/// so all must be assigned.
	/// </summary>
	void UpdateOptions()
	{
		if (m_dropdownPrimary.captionText.text.ToLower() == "generate config.txt")
		{
			m_groupConfigTxt.SetActive(true);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(false);

			// Scenery shows the scale, rotation, prefix, suffix, season and category-list fields,
			// because those feed the per-LOD containers and username built by the scenery worker.
			if (m_dropdownKind.captionText.text.ToLower() == "scenery")
			{
				WriteToConsole("This application will search a directory and it's children to find any .fbx or .im files and generate the correct config.txt files based on its findings. Leave any fields blank if you don't want their values included in the config.txt.\n\n", true, false);
				WriteToConsole("FBX or .im files must have a suffix of 'lodXn' where X is number. Start with namelod0n then namelod1n, namelod2n and so on. You must use 'lodXn' for your FBX filename suffix otherwise nothing will be generated.\n\n", false, false);
				WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

				m_meshScaleMin.transform.parent.gameObject.SetActive(true);
				m_meshScaleMax.transform.parent.gameObject.SetActive(true);
				m_rotYZRangeMin.transform.parent.gameObject.SetActive(true);
				m_rotYZRangeMax.transform.parent.gameObject.SetActive(true);
				m_categoryClass.transform.parent.gameObject.SetActive(true);
				m_maximumLODDistance.transform.parent.gameObject.SetActive(false);
				m_description.transform.parent.gameObject.SetActive(true);
				m_usernamePrefix.transform.parent.gameObject.SetActive(true);
				m_usernameSuffix.transform.parent.gameObject.SetActive(true);

				m_cullLODLevel.transform.gameObject.SetActive(false);
				m_kuidMeshAsset.transform.parent.gameObject.SetActive(true);
				m_username.transform.parent.gameObject.SetActive(false);
				m_usernameIncNum.transform.gameObject.SetActive(false);
				m_doesCastShadows.transform.gameObject.SetActive(true);
				m_lodTransitionsConfig.transform.parent.gameObject.SetActive(true);

				m_crossFadeMeshTableLOD.transform.gameObject.SetActive(false);
				m_kuidVersionNum.transform.parent.gameObject.SetActive(true);
				m_hideAssetInWinter.transform.gameObject.SetActive(true);
				m_hideAssetAboveSnowline.transform.gameObject.SetActive(true);
				m_detailTextureScale.transform.parent.gameObject.SetActive(false);
				m_customCategoryListTag.transform.parent.gameObject.SetActive(true);

				m_permitCommit.transform.gameObject.SetActive(false);
				m_permitEdit.transform.gameObject.SetActive(false);
				m_permitListing.transform.gameObject.SetActive(false);
				m_permitPayware.transform.gameObject.SetActive(false);
			}
			else if(m_dropdownKind.captionText.text.ToLower() == "groundtexture")
			{
				// Ground textures show the username with its increment toggle and the detail
				// texture scale, the fields that worker reads.
				WriteToConsole("This application will search a directory and it's children to find any .tga, .bmp, .jpg, .jpeg or .png files and generate the correct config.txt files based on its findings. Leave any fields blank if you don't want their values included in the config.txt.\n\n", true, false);
				WriteToConsole("Make sure the following filenames exists for your texture files:", false, false);
				WriteToConsole("Albedo textures contain the word 'albedo'", false, false);
				WriteToConsole("Normal textures contain the word 'normal'", false, false);
				WriteToConsole("Parameter textures contain the word 'parameter'", false, false);
				WriteToConsole("Other keywords to use in your filename are 'detail' for detail maps (albedo and normal), 'snow' for seasonal snowline textures and 'winter' for seasonal winter textures.", false, false);
				WriteToConsole("You can combine keywords into the one filename, for example 'name_normal_detail.tga' for a normal map detail texture", false, false);
				WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

				m_meshScaleMin.transform.parent.gameObject.SetActive(false);
				m_meshScaleMax.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMin.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMax.transform.parent.gameObject.SetActive(false);
				m_categoryClass.transform.parent.gameObject.SetActive(true);
				m_maximumLODDistance.transform.parent.gameObject.SetActive(false);
				m_description.transform.parent.gameObject.SetActive(true);
				m_usernamePrefix.transform.parent.gameObject.SetActive(false);
				m_usernameSuffix.transform.parent.gameObject.SetActive(false);


				m_cullLODLevel.transform.gameObject.SetActive(false);
				m_kuidMeshAsset.transform.parent.gameObject.SetActive(false);
				m_username.transform.parent.gameObject.SetActive(true);
				m_usernameIncNum.transform.gameObject.SetActive(true);
				m_doesCastShadows.transform.gameObject.SetActive(false);
				m_lodTransitionsConfig.transform.parent.gameObject.SetActive(false);

				m_crossFadeMeshTableLOD.transform.gameObject.SetActive(false);
				m_kuidVersionNum.transform.parent.gameObject.SetActive(true);
				m_hideAssetInWinter.transform.gameObject.SetActive(false);
				m_hideAssetAboveSnowline.transform.gameObject.SetActive(false);
				m_detailTextureScale.transform.parent.gameObject.SetActive(true);
				m_customCategoryListTag.transform.parent.gameObject.SetActive(false);

				m_permitCommit.transform.gameObject.SetActive(false);
				m_permitEdit.transform.gameObject.SetActive(false);
				m_permitListing.transform.gameObject.SetActive(false);
				m_permitPayware.transform.gameObject.SetActive(false);
			}
			else if (m_dropdownKind.captionText.text.ToLower() == "mesh")
			{
				// Mesh shows the username, mesh-asset and privilege toggles read by the mesh
				// worker.
				WriteToConsole("This application will search a directory and it's children to find any .fbx or .im files and generate the correct config.txt files based on its findings. Leave any fields blank if you don't want their values included in the config.txt.\n\n", true, false);
				WriteToConsole("FBX or .im files must have a suffix of 'lodXn' where X is number. Start with namelod0n then namelod1n, namelod2n and so on. You must use 'lodXn' for your FBX filename suffix otherwise nothing will be generated.\n\n", false, false);
				WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

				m_meshScaleMin.transform.parent.gameObject.SetActive(false);
				m_meshScaleMax.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMin.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMax.transform.parent.gameObject.SetActive(false);
				m_categoryClass.transform.parent.gameObject.SetActive(false);
				m_maximumLODDistance.transform.parent.gameObject.SetActive(false);
				m_description.transform.parent.gameObject.SetActive(true);
				m_usernamePrefix.transform.parent.gameObject.SetActive(false);
				m_usernameSuffix.transform.parent.gameObject.SetActive(false);


				m_cullLODLevel.transform.gameObject.SetActive(false);
				m_kuidMeshAsset.transform.parent.gameObject.SetActive(true);
				m_username.transform.parent.gameObject.SetActive(true);
				m_usernameIncNum.transform.gameObject.SetActive(false);
				m_doesCastShadows.transform.gameObject.SetActive(false);
				m_lodTransitionsConfig.transform.parent.gameObject.SetActive(false);

				m_crossFadeMeshTableLOD.transform.gameObject.SetActive(false);
				m_kuidVersionNum.transform.parent.gameObject.SetActive(true);
				m_hideAssetInWinter.transform.gameObject.SetActive(false);
				m_hideAssetAboveSnowline.transform.gameObject.SetActive(false);
				m_detailTextureScale.transform.parent.gameObject.SetActive(false);
				m_customCategoryListTag.transform.parent.gameObject.SetActive(false);

				m_permitCommit.transform.gameObject.SetActive(true);
				m_permitEdit.transform.gameObject.SetActive(true);
				m_permitListing.transform.gameObject.SetActive(true);
				m_permitPayware.transform.gameObject.SetActive(true);
			}
			else if (m_dropdownKind.captionText.text.ToLower() == "procedural-track")
			{
				WriteToConsole("This application will search a library asset directory and use .im, .fbx or .trainzmesh files it finds to create all assets for a procedural-track asset.\n\n", true, false);
				WriteToConsole(".trainzmesh, .FBX or .im files must have a suffix of 'lodXn' where X is number. Start with namelod0n then namelod1n, namelod2n and so on. You must use 'lodXn' for your FBX filename suffix otherwise nothing will be generated.\n\n", false, false);
				WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

				m_meshScaleMin.transform.parent.gameObject.SetActive(false);
				m_meshScaleMax.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMin.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMax.transform.parent.gameObject.SetActive(false);
				m_categoryClass.transform.parent.gameObject.SetActive(false);
				m_maximumLODDistance.transform.parent.gameObject.SetActive(false);
				m_description.transform.parent.gameObject.SetActive(true);
				m_usernamePrefix.transform.parent.gameObject.SetActive(false);
				m_usernameSuffix.transform.parent.gameObject.SetActive(false);


				m_cullLODLevel.transform.gameObject.SetActive(false);
				m_kuidMeshAsset.transform.parent.gameObject.SetActive(true);
				m_username.transform.parent.gameObject.SetActive(true);
				m_usernameIncNum.transform.gameObject.SetActive(false);
				m_doesCastShadows.transform.gameObject.SetActive(false);
				m_lodTransitionsConfig.transform.parent.gameObject.SetActive(false);

				m_crossFadeMeshTableLOD.transform.gameObject.SetActive(false);
				m_kuidVersionNum.transform.parent.gameObject.SetActive(true);
				m_hideAssetInWinter.transform.gameObject.SetActive(false);
				m_hideAssetAboveSnowline.transform.gameObject.SetActive(false);
				m_detailTextureScale.transform.parent.gameObject.SetActive(false);
				m_customCategoryListTag.transform.parent.gameObject.SetActive(false);

				m_permitCommit.transform.gameObject.SetActive(true);
				m_permitEdit.transform.gameObject.SetActive(true);
				m_permitListing.transform.gameObject.SetActive(true);
				m_permitPayware.transform.gameObject.SetActive(true);
			}
			else
			{
				WriteToConsole("This application will search a directory and it's children to find any .fbx or .im files and generate the correct asset output based on the KIND you select in the drop down. Leave any fields blank if you don't want their values included in the config.txt.\n\n", true, false);
				WriteToConsole("Look at the readme.txt file to determine the best way to setup your .fbx files to get the best results from this auto-generation application.\n\n", false, false);
				WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

				m_meshScaleMin.transform.parent.gameObject.SetActive(false);
				m_meshScaleMax.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMin.transform.parent.gameObject.SetActive(false);
				m_rotYZRangeMax.transform.parent.gameObject.SetActive(false);
				m_categoryClass.transform.parent.gameObject.SetActive(false);
				m_maximumLODDistance.transform.parent.gameObject.SetActive(false);
				m_description.transform.parent.gameObject.SetActive(false);
				m_usernamePrefix.transform.parent.gameObject.SetActive(false);
				m_usernameSuffix.transform.parent.gameObject.SetActive(false);


				m_cullLODLevel.transform.gameObject.SetActive(false);
				m_kuidMeshAsset.transform.parent.gameObject.SetActive(false);
				m_username.transform.parent.gameObject.SetActive(false);
				m_usernameIncNum.transform.gameObject.SetActive(false);
				m_doesCastShadows.transform.gameObject.SetActive(false);
				m_lodTransitionsConfig.transform.parent.gameObject.SetActive(false);

				m_crossFadeMeshTableLOD.transform.gameObject.SetActive(false);
				m_hideAssetInWinter.transform.gameObject.SetActive(false);
				m_kuidVersionNum.transform.parent.gameObject.SetActive(false);
				m_hideAssetAboveSnowline.transform.gameObject.SetActive(false);
				m_detailTextureScale.transform.parent.gameObject.SetActive(false);
				m_customCategoryListTag.transform.parent.gameObject.SetActive(false);

				m_permitCommit.transform.gameObject.SetActive(false);
				m_permitEdit.transform.gameObject.SetActive(false);
				m_permitListing.transform.gameObject.SetActive(false);
				m_permitPayware.transform.gameObject.SetActive(false);
			}
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "generate metadata.txt")
		{
			WriteToConsole("This application will search a directory and it's children to find any .fbx files and generate the [name of fbx file].txt files.\n\n", true, false);
			WriteToConsole("Look at the \"Mesh Metadata File Example\" on the Trainz wiki to determine what options to select.\n\n", false, false);
			WriteToConsole("Output folders and files will be under the 'Output' folders of each root and child directories.", false, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(true);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(false);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "generate texture.txt")
		{
			WriteToConsole("This application will search a directory and it's children to find any .tga, .bmp, .jpg, .jpeg or .png files and generate a texture.txt file for each tga file it finds.\n\n", true, false);
			WriteToConsole("Look at the Trainz wiki on \"Texture File\" support for help on what to select. Also read the 'Modeling Overview' on the 'Art Recommendations' Trainz wiki page for more info.\n\n", false, false);
			WriteToConsole("The texture.txt files will be output to the same directory as the image files.", false, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(true);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(false);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "update config.txt")
		{
			WriteToConsole("This application will search a directory and it's children to find any config.txt files and update them to the parameters you input. Leave any fields blank if you don't want it updated.\n\n", true, false);
			WriteToConsole("IMPORTANT: The config.txt files are overwritten so make sure you backup the files you are planning on processing with this function\n\n", false, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(true);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(false);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "files manipulation")
		{
			WriteToConsole("This application will search a directory to find any .FBX files and copy all .FBX files which contain [STRING] in the filename into one folder and the rest into another folder to split them for you.\n\n", true, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(true);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(false);

			m_dontDeleteIfMatched.gameObject.SetActive(false);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "kuid manipulation")
		{
			WriteToConsole("This application will search list A and list B and output a list of kuids that don't exist in both list A and list B.\n\n", true, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(true);
			m_groupInternal.SetActive(false);
		}
		else if (m_dropdownPrimary.captionText.text.ToLower() == "p4 tools")
		{
			WriteToConsole("This application will search a directory to find any obsolete original assets and output their kuids into an output.txt file\n\n", true, false);

			m_groupConfigTxt.SetActive(false);
			m_groupMetadataTxt.SetActive(false);
			m_groupTextureTxt.SetActive(false);
			m_groupUpdateConfig.SetActive(false);
			m_groupFBXManipulation.SetActive(false);
			m_groupKUIDManipulation.SetActive(false);
			m_groupInternal.SetActive(true);

			// The P4 help is first written for the mode, then replaced by text for the chosen
			// internal option. The string field appears only for the file listing.
			if (m_dropdownInternal.captionText.text.ToLower().Contains("folders"))
			{
				WriteToConsole("This application will search a directory to find any obsolete original assets and output their kuids into an output.txt file\n\n", true, false);

				m_internalString1.transform.parent.gameObject.SetActive(false);
			}
			else if (m_dropdownInternal.captionText.text.ToLower().Contains("files"))
			{
				WriteToConsole("This application will use a list of kuids in the string field to write out previous kuid remove lines to add to a P4 changelist submission. The lines will be output into an output.txt file\n\n", true, false);

				m_internalString1.transform.parent.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Swaps the search field's placeholder text, found as a child named Placeholder, and shows the
	/// keep-if-matched toggle only for deletion.
	/// </summary>
	void UpdateOptionsFBXManipulation()
	{
		if (m_dropdownFBXManipulation.captionText.text.ToLower() == "split .fbx into 2 folders")
		{
			WriteToConsole("This application will search a directory to find any .FBX files and copy all .FBX files which contain [STRING] in the filename into one folder and the rest into another folder to split them for you.\n\n", true, false);

			var myChild = m_fbxManipulationString.transform.Find("Placeholder");
			if (myChild)
			{
				myChild.GetComponent<Text>().text = @"Enter a string to search on. eg: ""lod0n""";
			}

			m_dontDeleteIfMatched.gameObject.SetActive(false);
		}
		else if(m_dropdownFBXManipulation.captionText.text.ToLower() == "delete files")
		{
			WriteToConsole("This application will search a directory to find any files and delete them. Any files which contain [STRINGS] in their filename will not be deleted.\n\n", true, false);

			var myChild = m_fbxManipulationString.transform.Find("Placeholder");
			if (myChild)
			{
				myChild.GetComponent<Text>().text = @"Enter a comma separated string";
			}

			m_dontDeleteIfMatched.gameObject.SetActive(true);
		}
	}

	void UpdateOptionsKUIDManipulation()
	{
		if (m_dropdownKUIDManipulation.captionText.text.ToLower() == "export kuids not in both lists")
		{
			WriteToConsole("This application will search list A and list B and output a list of kuids that don't exist in both list A and list B.\n\n", true, false);
		}
	}

	/// <summary>
	/// Shows the option panel that matches the update option index 0, 1 or 2 used by
	/// ProcessFilesUpdateConfigs.
	/// </summary>
	void UpdateOptionsConfigUpdate()
	{
		if (m_dropdownConfigUpdateOptions.captionText.text.ToLower() == "update specific tags")
		{
			WriteToConsole("This application will search a directory and it's children to find any config.txt files and update them to the parameters you input. Leave any fields blank if you don't want it updated.\n\n", true, false);
			WriteToConsole("IMPORTANT: The config.txt files are overwritten so make sure you backup the files you are planning on processing with this function\n\n", false, false);

			m_updateConfigOptions1.SetActive(true);
			m_updateConfigOptions2.SetActive(false);
			m_updateConfigOptions3.SetActive(false);
		}
		else if (m_dropdownConfigUpdateOptions.captionText.text.ToLower() == "find/replace anything")
		{
			WriteToConsole(@"This application will search a directory and it's children to find any config.txt files. Within the config.txt files it will scan each line and any line it finds with the 'Search:' strings you enter it will replace that line with the text you have entered in the 'Replace with text:' field." + "\n\n", true, false);
			WriteToConsole(@"The 'Search:' string can be anything. For example, a tag like 'mesh' or 'kind' will have that one line replaced. For any containers like 'mesh-table' or its sub-containers (bascially anything that has a open bracket '{' on the next line after it) will have the entire container replaced." + "\n\n", false, false);
			WriteToConsole(@"'Replace First Instance Only' will find and replace the first instance and then ignore the rest. Unchecked any instance of the 'Search:' strings will be found and replaced." + "\n\n", false, false);
			WriteToConsole(@"Enable the 'Just Delete, don't Replace' checkbox to ignore the 'Replace with text' and just completely remove whatever 'Search:' strings you have entered." + "\n\n", false, false);
			WriteToConsole("IMPORTANT: The config.txt files are overwritten so make sure you backup the files you are planning on processing with this function\n\n", false, false);

			m_updateConfigOptions1.SetActive(false);
			m_updateConfigOptions2.SetActive(true);
			m_updateConfigOptions3.SetActive(false);
		}
		else if (m_dropdownConfigUpdateOptions.captionText.text.ToLower() == "convert old spline")
		{
			WriteToConsole(@"This application will search a directory and it's children to find any config.txt files. Within the config.txt files it will scan each line and convert it to trainz-build 3.5 (which is the current DLS standards)." + "\n\n", true, false);
			WriteToConsole("IMPORTANT: The config.txt files are overwritten so make sure you backup the files you are planning on processing with this function\n\n", false, false);

			m_updateConfigOptions1.SetActive(false);
			m_updateConfigOptions2.SetActive(false);
			m_updateConfigOptions3.SetActive(true);
		}
	}

	void UpdateOptionsLODTransition()
	{
		// ProcessFilesForMetadataSettings reads the append toggle only when the mode is not fade
		// in/out.
		if (m_dropdownLODTransition.captionText.text.ToLower() == "m.clutter - fade in/out all lods")
		{
			m_appendLODNumToMaterialName.gameObject.SetActive(false);	// only a requirement for fade in/fade out
		}
		else
		{
			m_appendLODNumToMaterialName.gameObject.SetActive(true);
		}
	}
	#endregion

	string SeasonalContainer(bool bHasSeasonWinter, bool bHasSeasonSnow, bool bHasSeasonSnowWinter = false, bool bHasSeasonAutumn = false, bool bHasSeasonSpring = false, bool bHasSeasonSnowAutumn = false, bool bHasSeasonSnowSpring = false)
	{
		string output = string.Empty;

		// creep moves each start just past the previous end. This gives autumn 0.251 to 0.5,
		// winter 0.501 to 0.75 and spring 0.751 to 1.0.
		float creep = 0.001f;
		
		float range = 0.25f;
		float postRange = 0.25f;

		string szStr = string.Empty;
		float autumnStart = postRange + creep;
		float autumnEnd = postRange + range;
		float winterStart = autumnEnd + creep;
		float winterEnd = autumnEnd + range;
		float springStart = winterEnd + creep;
		float springEnd = winterEnd + range;

		// szStr is the chain for below the snow line. It is used whole when there is no snow
		// branch, and as branch-false otherwise.
		if (bHasSeasonWinter && bHasSeasonAutumn && bHasSeasonSpring)
		{
			szStr += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t1\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-true\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t4\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-false\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
			szStr += "\t\t\t\t\n";
			szStr += "\t\t\t\t\tbranch-true\n";
			szStr += "\t\t\t\t\t{\n";
			szStr += "\t\t\t\t\t\toutput-season\t\t5\n";
			szStr += "\t\t\t\t\t}\n";
			szStr += "\t\t\t\t\n";
			szStr += "\t\t\t\t\tbranch-false\n";
			szStr += "\t\t\t\t\t{\n";
			szStr += "\t\t\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t\t\t}\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonWinter && bHasSeasonAutumn)
		{
			szStr += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t1\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-true\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t4\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-false\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonWinter && bHasSeasonSpring)
		{
			szStr += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t1\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-true\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t5\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-false\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonAutumn && bHasSeasonSpring)
		{
			szStr += "\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t4\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-true\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t5\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t\n";
			szStr += "\t\t\t\tbranch-false\n";
			szStr += "\t\t\t\t{\n";
			szStr += "\t\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t\t}\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonAutumn)
		{
			szStr += "\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t4\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonSpring)
		{
			szStr += "\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t5\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t}\n";
		}
		else if (bHasSeasonWinter)
		{
			szStr += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-true\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t1\n";
			szStr += "\t\t\t}\n";
			szStr += "\t\t\n";
			szStr += "\t\t\tbranch-false\n";
			szStr += "\t\t\t{\n";
			szStr += "\t\t\t\toutput-season\t\t0\n";
			szStr += "\t\t\t}\n";
		}
		else
		{
			// With no range flag, the chain just selects season 0.
			szStr += "\t\t\toutput-season\t\t0\n";
		}

		// The snow sub-flags matter only when the snow flag is set. The scenery pass sets it
		// whenever a snow mesh is found.
		if (bHasSeasonWinter || bHasSeasonSnow || bHasSeasonAutumn || bHasSeasonSpring)
		{
			output += "season-selector\n";
			WriteToConsole("writing season-selector container - summer = 0, winter = 1, above snow-line = 2, above snow-line winter = 3, autumn = 4, spring = 5, above snow-line autumn = 6, above snow-line spring = 7", false, true);
			output += "{\n";

			if (bHasSeasonSnow)
			{
				output += "\t\tabove-snow-line\t\t1\n";
				output += "\n";
				output += "\t\tbranch-true\n";
				output += "\t\t{\n";
				
				if (bHasSeasonSnowWinter && bHasSeasonSnowAutumn && bHasSeasonSnowSpring)
				{
					output += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t3\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-true\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t6\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-false\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
					output += "\t\t\t\t\n";
					output += "\t\t\t\t\tbranch-true\n";
					output += "\t\t\t\t\t{\n";
					output += "\t\t\t\t\t\toutput-season\t\t7\n";
					output += "\t\t\t\t\t}\n";
					output += "\t\t\t\t\n";
					output += "\t\t\t\t\tbranch-false\n";
					output += "\t\t\t\t\t{\n";
					output += "\t\t\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t\t\t}\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowWinter && bHasSeasonSnowAutumn)
				{
					output += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t3\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-true\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t6\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-false\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowWinter && bHasSeasonSnowSpring)
				{
					output += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t3\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-true\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t7\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-false\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowAutumn && bHasSeasonSnowSpring)
				{
					output += "\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t6\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-true\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t7\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t\n";
					output += "\t\t\t\tbranch-false\n";
					output += "\t\t\t\t{\n";
					output += "\t\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t\t}\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowAutumn)
				{
					output += "\t\t\tseason-range\t\t" + autumnStart + "," + autumnEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t6\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowSpring)
				{
					output += "\t\t\tseason-range\t\t" + springStart + "," + springEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t7\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t}\n";
				}
				else if (bHasSeasonSnowWinter)
				{
					output += "\t\t\tseason-range\t\t" + winterStart + "," + winterEnd + "\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-true\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t3\n";
					output += "\t\t\t}\n";
					output += "\t\t\n";
					output += "\t\t\tbranch-false\n";
					output += "\t\t\t{\n";
					output += "\t\t\t\toutput-season\t\t2\n";
					output += "\t\t\t}\n";
				}
				else
				{
					// Above the snow line with no snow sub-season, season 2 is selected for the
					// whole year.
					output += "\t\t\toutput-season\t\t2\n";
				}

				output += "\t\t}\n";
				output += "\n";
				output += "\t\tbranch-false\n";
				output += "\t\t{\n";
				output += szStr;
				output += "\t\t}\n";
			}
			else
			{
				output += szStr;
			}

			output += "}\n";
			output += "\n";
		}

		return output;
	}

	/// <summary>
	/// Checks the files directly in a_dir, not in subfolders, for an exact, case-sensitive match of
	/// the full path as Directory.GetFiles returns it. a_matchFilename must therefore be built from
	/// a path of the same form.
	/// </summary>
	bool DoesFileExistInDirectory(string a_dir, string a_matchFilename)
	{
		foreach (string filename in Directory.GetFiles(a_dir))
		{
			if (a_matchFilename == filename)
			{
				return true;
			}
		}

		return false;
	}
}
