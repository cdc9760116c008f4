/*
 * Checks the kuid-listing tool. For each .txt or .rtf file it writes that file's kuid tags, each
 * once, to an output folder beside the file. With the combined option it also writes one
 * all_kuids_combined.txt per folder that merges them. It also checks that a second press after
 * Stop runs again, and that a file held open without sharing is left out while the other files are
 * still written.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerGenerateFenratoKuidListingsTests : Scene
{
    [Fact]
    public void WritesADeduplicatedListingPerFileAndACombinedOnePerFolder()
    {
        // <kuid:1:2> appears twice here but is written once, and kuid2 tags are listed too.
        Write("sub/list.txt", "a <kuid:1:2> b <kuid:3:4>\n<kuid:1:2> <kuid2:5:6:7>\n");
        Write("sub/more.rtf", "<kuid:3:4> <kuid:8:9>\n");
        Write("root.txt", "<kuid:9:9>\n");

        Run<MainCompilerGenerateFenratoKuidListings>("m_debug=false", "m_directorySource=" + D, "m_isCommaSeparated=true", "m_isCombined=true");

        string output = Path.Combine(D, "sub", "output");
        Assert.Equal("<kuid:1:2>,<kuid:3:4>,<kuid2:5:6:7>", File.ReadAllText(Path.Combine(output, "list.txt")));
        Assert.Equal("<kuid:3:4>,<kuid:8:9>", File.ReadAllText(Path.Combine(output, "more.rtf")));
        // The combined file's order is not asserted, so it is sorted ordinally first; that puts
        // "<kuid2" before "<kuid:".
        Assert.Equal(new[] { "<kuid2:5:6:7>", "<kuid:1:2>", "<kuid:3:4>", "<kuid:8:9>" },
            File.ReadAllText(Path.Combine(output, "all_kuids_combined.txt")).Split(',').OrderBy(k => k, StringComparer.Ordinal));
        // The top folder gets its own output folder and combined file, holding only root.txt's
        // kuid.
        Assert.Equal("<kuid:9:9>", File.ReadAllText(Path.Combine(D, "output", "root.txt")));
        Assert.Equal("<kuid:9:9>", File.ReadAllText(Path.Combine(D, "output", "all_kuids_combined.txt")));
    }

    [Fact]
    public void ProcessAfterAStopRunsAgain()
    {
        Write("sub/list.txt", "<kuid:1:2>\n");

        Run<MainCompilerGenerateFenratoKuidListings>("m_debug=false", "m_directorySource=" + D, "click=m_btnComplie", "send=Stop", "click=m_btnComplie");

        // Without the comma option each kuid is written on its own line ending in a newline.
        Assert.Equal("<kuid:1:2>\n", File.ReadAllText(Path.Combine(D, "sub", "output", "list.txt")));
    }

    [Fact]
    public void ALockedFileIsSkippedAndTheRunEnds()
    {
        Write("sub/list.txt", "<kuid:1:2>\n");
        string locked = Write("sub/more.txt", "<kuid:3:4>\n");

        // Held open without sharing, as another program may hold it.
        using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            Run<MainCompilerGenerateFenratoKuidListings>("m_debug=false", "m_directorySource=" + D);
        }

        Assert.Equal("<kuid:1:2>\n", File.ReadAllText(Path.Combine(D, "sub", "output", "list.txt")));
        Assert.False(File.Exists(Path.Combine(D, "sub", "output", "more.txt")));
    }
}
