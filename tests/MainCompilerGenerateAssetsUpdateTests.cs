/*
 * Drives the generator's update modes on small files in the test folder: config tag updates, find
 * and replace, old spline conversion, file sorting and deletion, kuid list comparison, the P4
 * obsolete-asset search and the preview. Go joins the options with | and then splits them there,
 * so each test passes all its settings as one string that starts with the primary mode.
 */
using System.IO;
using System.Linq;
using Xunit;

public class MainCompilerGenerateAssetsUpdateTests : Scene
{
    MainCompilerGenerateAssets Go(string a_opts) => Run<MainCompilerGenerateAssets>(("m_debug=false|m_directorySource=" + D + "|m_dropdownPrimary=" + a_opts).Split('|'));
    string Read(string a_path) => File.ReadAllText(Path.Combine(D, a_path)).Replace("\r", "").TrimEnd();
    string Names(string a_dir) => string.Join(",", Directory.GetFiles(Path.Combine(D, a_dir)).Select(Path.GetFileName).OrderBy(n => n));

    [Fact]
    public void UpdateSpecificTags()
    {
        Write("a/config.txt", "kuid <kuid:12345:1000>\ntrainz-build 3.5\nmaximum-lod-distance 300\n");
        Write("b/config.txt", "kuid <kuid:7:8>\n");
        Go("Update config.txt|m_updateConfigIncKuid=true|m_updateConfigTrainzBuild=4.6|m_lodTransitionsConfigUpdate=100,200|m_updateConfigMustContain=build");
        // a contains "build" and b does not, so only a changes. The kuid becomes a kuid2 with
        // version 1, trainz-build becomes 4.6, and maximum-lod-distance gives way to the
        // transition distances, each tag written as name, two tabs, value.
        Assert.Equal("KUID\t\t<kuid2:12345:1000:1>\nTrainz-Build\t\t4.6\nmesh-table-lod-transition-distances\t\t100,200", Read("a/config.txt"));
        Assert.Equal("kuid <kuid:7:8>", Read("b/config.txt"));
    }

    [Theory]
    [InlineData("x|m_replaceWithText=Y", "kind Y\nmesh-table\n{\n mesh Y\n}\nname Y")]
    [InlineData("x|m_replaceWithText=Y|m_updateConfigReplaceFirstOnly=true", "kind Y\nmesh-table\n{\n mesh x\n}\nname x")]
    [InlineData("mesh-table|m_replaceWithText=M|m_updateConfigReplaceTag=true", "kind x\nM\nname x")]
    [InlineData("name|m_updateConfigJustDeleteDontReplace=true", "kind x\nmesh-table\n{\n mesh x\n}\n x")]
    [InlineData("kind|m_replaceWithText=K|m_updateConfigReplaceTag=true", "K\nmesh-table\n{\n mesh x\n}\nname x")]
    [InlineData("name|m_replaceWithText=N|m_updateConfigReplaceTag=true", "kind x\nmesh-table\n{\n mesh x\n}\nN")]
    public void FindReplace(string a_opts, string a_expected)
    {
        Write("a/config.txt", "kind x\nmesh-table\n{\n mesh x\n}\nname x\n");
        // The text after m_updateConfigMustContain= is the search text. Traced on x: all three x
        // turn to Y, or only the first with first-only set. Replacing a tag takes its whole line,
        // or the whole mesh-table container with its braces. Delete-only removes the tag name and
        // keeps the rest of the line.
        Go("Update config.txt|m_dropdownConfigUpdateOptions=Find/Replace anything|m_updateConfigMustContain=" + a_opts);
        Assert.Equal(a_expected, Read("a/config.txt"));
    }

    [Fact]
    public void ConvertOldSpline()
    {
        Write("a/config.txt", "kuid <kuid:12345:1000>\nlength 10\nasset-filename \"rail\"\ncategory-era-0 \"1990\"\ncategory-era-1 \"2000\"\ntrainz-build 2.9\n" + string.Concat(Enumerable.Range(0, 12).Select(i => "category-region-" + i + " \"R" + i + "\"\n")));
        Go("Update config.txt|m_dropdownConfigUpdateOptions=Convert old spline|m_updateConfigOp3IncKuid=true|m_updateConfigOp3CullDistance=250");
        string config = Read("a/config.txt");
        // The old eras become decades, and the twelve regions become one semicolon list.
        // asset-filename rail becomes the spline mesh rail.im, length becomes the track's
        // mesh-length, and the cull distance becomes lod-distance.
        foreach (string s in new[] { "<kuid2:12345:1000:1>", "trainz-build 3.5", "spline\n\t{\n\t\tmesh \"rail.im\"", "track\n{\n\tmesh-length 10", "lod-distance 250", "\"1990s;2000s\"", "\"R0;R1;R2;R3;R4;R5;R6;R7;R8;R9;R10;R11\"" })
            Assert.Contains(s, config);
        Assert.DoesNotContain("2.9", config);
    }

    [Theory]
    [InlineData("false", "Tree_LOD0n.fbx,treeB.im", "Rock.fbx")]
    [InlineData("true", "treeB.im", "Rock.fbx,Tree_LOD0n.fbx")]
    public void SplitFbx(string a_caseSensitive, string a_folderA, string a_folderB)
    {
        foreach (string f in new[] { "Tree_LOD0n.fbx", "treeB.im", "Rock.fbx", "notes.txt" }) Write(f, "");
        Go("files manipulation|m_fbxManipulationString=tree|m_fbxManipulationCaseSensative=" + a_caseSensitive);
        // Only the .fbx and .im files are sorted, so notes.txt lands in neither folder; without
        // case sensitivity, Tree_LOD0n.fbx matches tree too.
        Assert.Equal(a_folderA, Names("folderA"));
        Assert.Equal(a_folderB, Names("folderB"));
    }

    [Theory]
    [InlineData(".fbx,", "false", "keep.txt", "d.txt")]
    [InlineData(".fbx", "true", "a.fbx", "c.fbx")]
    [InlineData("", "false", "a.fbx,keep.txt", "c.fbx,d.txt")]
    public void DeleteFiles(string a_search, string a_dontDelete, string a_top, string a_sub)
    {
        foreach (string f in new[] { "a.fbx", "keep.txt", "sub.fbx/c.fbx", "sub.fbx/d.txt" }) Write(f, "");
        Go("files manipulation|m_dropdownFBXManipulation=delete files|m_fbxManipulationString=" + a_search + "|m_dontDeleteIfMatched=" + a_dontDelete);
        // The trailing comma's empty entry matches nothing. With m_dontDeleteIfMatched, d.txt is
        // deleted although its folder sub.fbx contains .fbx, so the file name decides, not the
        // path. An empty search deletes nothing.
        Assert.Equal(a_top, Names(""));
        Assert.Equal(a_sub, Names("sub.fbx"));
    }

    [Theory]
    [InlineData("false", "<kuid2:1:3:1>,<kuid:5:6>,<kuid:1:3>,<kuid:9:9>")]
    [InlineData("true", "<kuid:5:6>,<kuid:9:9>")]
    public void KuidsNotInBothLists(string a_anyVersion, string a_expected)
    {
        Go("kuid manipulation|m_kuidManipListA=<kuid:1:2>,<kuid2:1:3:1>,<kuid:5:6>|m_kuidManipListB=<kuid:1:2>,<kuid:1:3>,<kuid:9:9>|m_kuidManipAnyVersion=" + a_anyVersion);
        // Without any-version, only <kuid:1:2> is in both lists, and A's leftovers come before
        // B's. With it, <kuid2:1:3:1> also pairs with <kuid:1:3>.
        Assert.Equal(a_expected, Read("kuids_not_found_in_both_lists.txt"));
    }

    [Theory]
    [InlineData("folders", @"\\", 0f)]
    // Stopped and started again, the files pass runs to its end.
    [InlineData("files|click=m_btnComplie|send=Stop|click=m_btnComplie", "a.im", 1f)]
    public void P4Tools(string a_option, string a_end, float a_progress)
    {
        foreach (string f in new[] { "kuid 1 2 old/sub/a.im", "kuid2 1 2 3/config.txt", "kuid2 1 2 4 new/config.txt", "kuid 7 8 other/config.txt", "kuid2 9 9/config.txt" }) Write(f, "");
        var tool = Go("P4 Tools|m_internalBuild=true|m_dropdownInternal=find obsolete asset " + a_option);
        string text = Read("obsolete_original_kuids.txt") + "\n";
        // There are exactly two lines: kuid 1 2 is outdated by the kuid2 1 2 versions, and kuid2 1
        // 2 3 by version 4. kuid 7 8 and kuid2 9 9 have no other version, so they are not listed.
        Assert.Equal(2, text.Count(c => c == '\n'));
        // The folders mode ends the line with a backslash, and the files mode ends it with the
        // file a.im.
        Assert.Matches("kuid 1 2 old.*" + a_end + "\n", text);
        Assert.Contains("kuid2 1 2 3", text);
        Assert.Equal(a_progress, tool.m_progressBar.value);
    }

    [Theory]
    [InlineData("Generate texture.txt", "Tile=st")]
    [InlineData("Update config.txt|m_updateConfigTrainzBuild=4.6", "Trainz-Build\t\t4.6")]
    public void Preview(string a_opts, string a_expected)
    {
        Write("a/wall_albedo.png", "");
        Write("a/config.txt", "trainz-build 3.5\n");
        Assert.Contains(a_expected, Go(a_opts + "|click=m_btnPreview").m_previewWindowConsole.text);
        // Afterwards only folder a and its two files exist, so the preview writes no file.
        Assert.Equal(3, Directory.GetFileSystemEntries(D, "*", SearchOption.AllDirectories).Length);
        Assert.Equal("trainz-build 3.5", Read("a/config.txt"));
    }
}
