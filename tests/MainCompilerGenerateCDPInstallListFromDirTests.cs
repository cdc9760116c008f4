/*
 * Checks that the install-list tool writes one sideload install line to output/script.txt for each
 * .cdp file, in any letter case, in the source folder and its direct subfolders. It also checks
 * that an empty or missing source is reported and that the missing folder is not created.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class MainCompilerGenerateCDPInstallListFromDirTests : Scene
{
    [Fact]
    public void WritesASideloadLinePerCdpInTheFolderAndItsDirectSubfolders()
    {
        string root = Write("root.cdp", "");
        string sub = Write("sub/a.CDP", "");
        Write("sub/deeper/b.cdp", "");
        Write("sub/notes.txt", "");

        Run<MainCompilerGenerateCDPInstallListFromDir>("m_debug=false", "m_directorySource=" + D, "m_toggleOne=true");

        string script = File.ReadAllText(Path.Combine(D, "output", "script.txt"));
        // Lines end in a carriage return, and the subfolder's line appears somewhere before the
        // end.
        Assert.Contains("install-package -sideload \"" + sub + "\"\r", script);
        // The root folder's own file is listed last, and its line ends in a carriage return and a
        // newline.
        Assert.EndsWith("install-package -sideload \"" + root + "\"\r\n", script);
        // Exactly two lines, so b.cdp two levels down and notes.txt are left out.
        Assert.Equal(2, Regex.Matches(script, "install-package").Count);
    }

    [Fact]
    public void ReportsAnEmptyOrMissingFolderAndMakesNone()
    {
        string missing = Path.Combine(D, "missing");
        // Both the empty path and the missing path must give the same error.
        foreach (string source in new[] { "", missing })
        {
            var tool = Run<MainCompilerGenerateCDPInstallListFromDir>("m_debug=false", "m_directorySource=" + source);

            Assert.Contains("ERROR: Directory doesn't exist\n", tool.m_console.text);
        }
        Assert.False(Directory.Exists(missing));
    }
}
