/*
 * Checks the build-script copier. Each script below the source is copied to an output folder below
 * it, and the archive-package line naming "44" gets REM put before it. The names of .tzarc files
 * are listed as kuids in kuid_listing.txt. An empty or missing source is reported, and a script
 * held open without sharing is left out.
 */
using System.IO;
using Xunit;

public class MainCompilerGenerateNewBuildScripts2Tests : Scene
{
    [Fact]
    public void CopiesEachScriptWithThe44LinesRemdAndListsTheTzarcKuids()
    {
        Write("src/scripts/build.txt", "async archive-package \"44 a\"\nkeep this\n");
        // An empty file whose name alone supplies the kuid listed below.
        Write("src/scripts/1 2.tzarc", "");
        string src = Path.Combine(D, "src");

        // The second run finds the first run's output folder below src and leaves it unread; it is
        // typed with backslashes and reads src, not its parent.
        foreach (string source in new[] { src, src.Replace('/', '\\') })
            Run<MainCompilerGenerateNewBuildScripts2>("m_debug=false", "m_directorySource=" + source);

        string output = Path.Combine(src, "output");
        // The other line is kept as written, and the copy ends with one extra newline.
        Assert.Equal("REM async archive-package \"44 a\"\nkeep this\n\n", File.ReadAllText(Path.Combine(output, "build.txt")));
        // "1 2.tzarc" becomes <1:2>, the space read as the separator, followed by a comma and a
        // newline.
        Assert.Equal("<1:2>,\n", File.ReadAllText(Path.Combine(output, "kuid_listing.txt")));
    }

    [Fact]
    public void ReportsAnEmptyOrMissingFolderAndMakesNone()
    {
        string missing = Path.Combine(D, "missing");
        // Both the empty path and the missing path must give the same error.
        foreach (string source in new[] { "", missing })
        {
            var tool = Run<MainCompilerGenerateNewBuildScripts2>("m_debug=false", "m_directorySource=" + source);

            Assert.Contains("ERROR: Directory doesn't exist\n", tool.m_console.text);
        }
        Assert.False(Directory.Exists(missing));
    }

    [Fact]
    public void ALockedScriptIsSkippedAndTheRunEnds()
    {
        Write("scripts/build.txt", "keep this\n");
        string locked = Write("scripts/locked.txt", "keep that\n");

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerGenerateNewBuildScripts2>("m_debug=false", "m_directorySource=" + D);
        }

        // Only the readable script is copied, with its extra newline.
        Assert.Equal("keep this\n\n", File.ReadAllText(Path.Combine(D, "output", "build.txt")));
        Assert.False(File.Exists(Path.Combine(D, "output", "locked.txt")));
    }
}
