/*
 * Checks the export-script generator. For each build script with an export-package line it writes
 * export-dlc-<script name>.txt, wrapping that export in time and localdelete lines. It also writes
 * export-all.txt, which calls each of those scripts, and install-tane-deluxe.txt, with an
 * installfrompath line for each package folder two levels below the content folder. Further cases
 * cover a source typed with backslashes, empty or missing folders, and a script held open without
 * sharing, which is left out of export-all.
 */
using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerGenerateNewBuildScriptsTests : Scene
{
    [Fact]
    public void WritesAnExportScriptPerBuildScriptThenExportAllAndTheInstallScript()
    {
        // The package id DLC42 comes from the export-package line. That line is rewritten with its
        // variables replaced, and "other line" is dropped.
        Write("scripts/pack.txt", "set featuredassets list <kuid:1:2>\nasync export-package DLC42 desktop $(featuredassets) $(env:BUILDNUMBER)\nother line\n");
        Directory.CreateDirectory(Path.Combine(D, "content", "a", "pkg1"));
        Directory.CreateDirectory(Path.Combine(D, "content", "b", "pkg2"));

        // The second run, in the same session, finds the first run's output folder below D and leaves
        // it unread, and lists nothing of the first run again.
        var tool = Run<MainCompilerGenerateNewBuildScripts>("m_debug=false", "m_directorySource=" + D, "m_directoryContent=" + Path.Combine(D, "content"));
        // The second click repeats the run in the same session, after the first run has made
        // D/output.
        ClickAgain(tool.m_btnComplie);

        string output = Path.Combine(D, "output");
        // Exactly three files, so the second run added none for the output folder or its contents.
        Assert.Equal(new[] { "export-all.txt", "export-dlc-pack.txt", "install-tane-deluxe.txt" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
        string script = File.ReadAllText(Path.Combine(output, "export-dlc-pack.txt"));
        // Each export script opens by timing the script name and deleting the earlier package of
        // that id.
        Assert.Contains("time \"Export: pack\"\n\nlocaldelete \"$(dir:packages)/DLC42\"", script);
        Assert.Contains("\nasync export-package DLC42 desktop;stripsource $(ed:dependencies) 12345\n\ntime \"End: pack\"", script);
        Assert.DoesNotContain("other line", script);
        Assert.Equal("async @export-dlc-pack.txt\n\n", File.ReadAllText(Path.Combine(output, "export-all.txt")));
        string install = File.ReadAllText(Path.Combine(output, "install-tane-deluxe.txt"));
        // Only each package folder's own name, pkg1 or pkg2, goes into the included-content path.
        Assert.Contains("async installfrompath -original -keyword \"$(dir:builtin)/../../../../../../../../../included-content/pkg1\"\n", install);
        Assert.Contains("/included-content/pkg2\"\n", install);
    }

    [Fact]
    public void ReadsTheTypedFolderWithoutATrailingBackslashAndAnIdThatEndsItsLine()
    {
        Write("src/scripts/last.txt", "async export-package DLC7\n");
        Directory.CreateDirectory(Path.Combine(D, "content"));

        // The source is src typed with backslashes, and DLC7 is the last word of its line.
        Run<MainCompilerGenerateNewBuildScripts>("m_debug=false", "m_directorySource=" + Path.Combine(D, "src").Replace('/', '\\'), "m_directoryContent=" + Path.Combine(D, "content"));

        // The id is still read when nothing follows it on the line.
        Assert.Contains("localdelete \"$(dir:packages)/DLC7\"", File.ReadAllText(Path.Combine(D, "src", "output", "export-dlc-last.txt")));
    }

    [Fact]
    public void ReportsAnEmptyOrMissingFolderAndMakesNone()
    {
        string missing = Path.Combine(D, "missing");
        // Each pair is source then content, and an empty or missing path in either place must give
        // the error.
        foreach (string[] folders in new[] { new[] { "", D }, new[] { missing, D }, new[] { D, missing } })
        {
            var tool = Run<MainCompilerGenerateNewBuildScripts>("m_debug=false", "m_directorySource=" + folders[0], "m_directoryContent=" + folders[1]);

            Assert.Contains("ERROR: Directory doesn't exist\n", tool.m_console.text);
        }
        Assert.False(Directory.Exists(missing));
    }

    [Fact]
    public void ALockedScriptIsSkippedAndTheRunEnds()
    {
        Write("scripts/pack.txt", "async export-package DLC1 desktop\n");
        string locked = Write("scripts/locked.txt", "async export-package DLC2 desktop\n");
        Directory.CreateDirectory(Path.Combine(D, "content"));

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerGenerateNewBuildScripts>("m_debug=false", "m_directorySource=" + D, "m_directoryContent=" + Path.Combine(D, "content"));
        }

        // locked.txt's DLC2 script is absent, so export-all calls only the pack script.
        Assert.Equal("async @export-dlc-pack.txt\n\n", File.ReadAllText(Path.Combine(D, "output", "export-all.txt")));
    }
}
