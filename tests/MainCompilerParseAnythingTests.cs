/*
 * Checks the config field extractor. For each config below the source it writes one
 * comma-separated row of the kuid, username, author, contact-email and license values to
 * output/output.txt. It also checks a rerun after Stop, a locked config, and a missing folder.
 */
using System.IO;
using Xunit;

public class MainCompilerParseAnythingTests : Scene
{
    [Fact]
    public void WritesARowPerFileWithItsKuidNameAuthorEmailAndLicence()
    {
        Write("asset1/config.txt", "kuid <kuid:100:200>\nusername \"Red Box\"\nauthor \"Jo Bloggs\"\ncontact-email \"jo@example.com\"\nlicense \"CC-BY\"\n");
        // This file has none of the fields and adds no row.
        Write("asset2/notes.rtf", "nothing here\n");

        Run<MainCompilerParseAnything>("m_debug=false", "m_directorySource=" + D);

        // The contact-email field keeps its key while the others keep only the value. Each row
        // ends in a comma and a newline, and the file ends with an extra newline.
        Assert.Equal("<kuid:100:200>,\"Red Box\",\"Jo Bloggs\",contact-email \"jo@example.com\",\"CC-BY\",\n\n",
            File.ReadAllText(Path.Combine(D, "output", "output.txt")));
    }

    [Fact]
    public void ProcessAfterAStopRunsAgain()
    {
        Write("asset1/config.txt", "kuid <kuid:100:200>\n");

        Run<MainCompilerParseAnything>("m_debug=false", "m_directorySource=" + D, "click=m_btnComplie", "send=Stop", "click=m_btnComplie");

        // A file with only a kuid gives a one-field row, written once after the second click.
        Assert.Equal("<kuid:100:200>,\n\n", File.ReadAllText(Path.Combine(D, "output", "output.txt")));
    }

    [Fact]
    public void ALockedFileIsSkippedAndTheRunEnds()
    {
        Write("asset1/config.txt", "kuid <kuid:100:200>\n");
        string locked = Write("asset2/config.txt", "kuid <kuid:100:300>\n");

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerParseAnything>("m_debug=false", "m_directorySource=" + D);
        }

        // The locked config's 100:300 row is absent.
        Assert.Equal("<kuid:100:200>,\n\n", File.ReadAllText(Path.Combine(D, "output", "output.txt")));
    }

    [Fact]
    public void AMissingFolderIsReportedAndNotMade()
    {
        string missing = Path.Combine(D, "missing");

        var tool = Run<MainCompilerParseAnything>("m_debug=false", "m_directorySource=" + missing);

        Assert.Contains("ERROR: Directory doesn't exist", tool.m_console.text);
        // A missing source is reported and is not created.
        Assert.False(Directory.Exists(missing));
    }
}
