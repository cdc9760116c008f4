/*
 * Runs the asset generator on empty files in the test folder and checks the text it writes for
 * scenery, ground texture and mesh configs, metadata.txt material lists and texture.txt files, as
 * well as its error paths. Gen always puts m_debug=false and the source folder ahead of the test's
 * own settings. Read folds white space, so the asserts do not depend on indentation or line ends.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MainCompilerGenerateAssetsGenerateTests : Scene
{
    MainCompilerGenerateAssets Gen(params string[] a) => Run<MainCompilerGenerateAssets>(new[] { "m_debug=false", "m_directorySource=" + D }.Concat(a).ToArray());

    // The file with each run of white space as one space.
    string Read(string p) => Regex.Replace(File.ReadAllText(Path.Combine(D, p)), "\\s+", " ");

    void Touch(params string[] names) { foreach (var n in names) Write(n, ""); }

    [Fact]
    public void SceneryWritesAConfigPerBaseMesh()
    {
        Touch("Tree_Big_lod0n.fbx", "Tree_Big_lod1n.fbx", "Tree_Big_lod0nw.fbx", "Bush_lod0n.im", "thumbnail.jpg");
        Gen("m_kuidSource=<kuid:12345:1000>", "m_usernamePrefix=P ", "m_usernameSuffix= S");
        string list = Read("output/kuidlisting.txt");
        // The two base meshes get the start kuid and the next one, 1000 and 1001, in either order.
        Assert.Matches("^<kuid:12345:100[01]> .*<kuid:12345:100[01]> ", list);
        foreach (var u in new[] { "Bush", "Tree Big" })
        {
            // Read turns the config's leading white space into one space, so Split gives an empty
            // element 0, then "kuid", then the kuid at 2. The listing must pair that kuid with
            // scenery and the username with its prefix, suffix and spaces. The folder is named
            // after the lod0n file.
            string dir = "output/" + u.Replace(' ', '_') + "_lod0n/", c = Read(dir + "config.txt");
            Assert.Contains(c.Split(' ')[2] + " scenery P " + u + " S", list);
            Assert.True(File.Exists(Path.Combine(D, dir + "thumbnail.jpg")));
        }
        string tree = Read("output/Tree_Big_lod0n/config.txt");
        // A lod1n file becomes LOD level 1 in season 0. The nw ending gives LOD level 0 in season
        // 1, which also brings a season-selector.
        Assert.Contains("lod1n { mesh \"Tree_Big_lod1n.trainzmesh\" auto-create 1 lod-level 1 mesh-season 0", tree);
        Assert.Contains("lod0nw { mesh \"Tree_Big_lod0nw.trainzmesh\" auto-create 1 lod-level 0 mesh-season 1", tree);
        Assert.Contains("season-selector", tree);
    }

    [Fact]
    public void GroundtextureWritesAConfigInTheTextureFolder()
    {
        Touch("G/g_albedo.tga", "G/g_normal.tga", "G/g_parameter.tga", "G/g_albedo_winter.tga", "G/g_albedo_detail_winter.tga", "G/g_normal_detail_winter.tga");
        Write("thumbnail.jpg", "root");
        Write("G/thumbnail.jpg", "own");
        // A kuid2 start of range gives its two numbers; the version comes from m_kuidVersionNum.
        Gen("m_kuidSource=<kuid2:12345:2000:3>", "m_dropdownKind=Groundtexture", "m_kuidVersionNum=2", "m_username=Grass", "m_usernameIncNum=true");
        string c = Read("G/config.txt");
        Assert.StartsWith(" kuid <kuid2:12345:2000:2> username \"Grass 1\"", c);
        Assert.Matches(" normal-texture \"g_normal.texture\" (.* )?texture \"g_albedo.texture\"", c);
        // The winter container takes the winter albedo and, with no plain winter normal, the default normal.
        string winter = Regex.Match(c, "} 1 \\{([^}]*)}").Groups[1].Value;
        Assert.Equal("g_albedo_winter g_normal", string.Join(" ", Regex.Matches(winter, " (?:diffuse|normal)-texture \"(\\w+)\\.texture\"").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n)));
        // G already has its own thumbnail, so the root's thumbnail must not overwrite it.
        Assert.Equal("own", File.ReadAllText(Path.Combine(D, "G/thumbnail.jpg")));
        Assert.Equal("<kuid2:12345:2000:2> groundtexture Grass 1 ", Read("output/kuidlisting.txt"));
    }

    [Fact]
    public void MeshWritesOneMeshPerFileAndThePrivileges()
    {
        Touch("Boxlod0n.fbx", "Boxlod1n.fbx", "sub/Detail_lod0n.im");
        Gen("m_directorySource=" + D + Path.DirectorySeparatorChar, "m_kuidSource=<kuid:12345:3000>", "m_dropdownKind=Mesh", "m_permitCommit=true", "m_permitPayware=true");
        string c = Read("output/config.txt");
        // Mesh names come out in lower case, and lod0n/lod1n sets the LOD level even without an
        // underscore before it. The .im file in sub keeps its extension and its relative path,
        // with a backslash.
        Assert.Matches("boxlod0n.trainzmesh[^}]* lod-level 0 }", c);
        Assert.Matches("boxlod1n.trainzmesh[^}]* lod-level 1 }", c);
        Assert.Matches("mesh-3 { mesh \"sub\\\\detail_lod0n.im\"[^}]* lod-level 0 }", c);
        Assert.Contains("permit-commit 1 permit-edit 0 permit-listing 0 is-payware-content 1 }", c);
    }

    [Theory]
    [InlineData("Not m.clutter", "materials { leaf.m.clutter { two-sided 1 detail-scale 4 }")]
    [InlineData("m.clutter - fade out lowest LOD only", "leaf.m.clutter { fadeOutEndDistance 200 two-sided 1")]
    [InlineData("m.clutter - fade in/out all LODs", "leaf0a.m.clutter { fadeOutEndDistance 50 two-sided 1 detail-scale 4 } leaf0b.m.clutter { fadeInEndDistance 50 fadeOutEndDistance 125")]
    public void MetadataWritesTheMaterialsAndTheirFadeTags(string transition, string lod0)
    {
        Touch("Plant_lod0n.fbx", "Plant_lod1n.fbx");
        Gen("m_dropdownPrimary=Generate metadata.txt", "m_materialNames=leaf.m.clutter,bark.m.tbumptex", "m_dropdownLODTransition=" + transition, "m_lodTransitionsMetadata=50,100,200", "m_twoSided=true", "m_detailScale=4");
        // With 50,100,200: plain materials get no fade tag. Fading only the lowest LOD gives leaf
        // in lod0 a fadeOutEndDistance of 200. Fading all LODs splits leaf into leaf0a and leaf0b
        // with the distances shown. bark is not an m.clutter material, so it keeps only two-sided
        // and detail-scale.
        Assert.Contains(lod0, Read("output/Plant_lod0n.txt"));
        Assert.EndsWith("} bark.m.tbumptex { two-sided 1 detail-scale 4 } } ", Read("output/Plant_lod0n.txt"));
    }

    [Fact]
    public void TextureWritesATextureTxtBesideEachImage()
    {
        foreach (int bits in new[] { 32, 24 })
        {
            // Each TGA header carries the bit depth from bits, and the asserts expect an Alpha
            // line for the 32-bit file only.
            var t = new byte[18 + bits / 8]; t[2] = 2; t[12] = 1; t[14] = 1; t[16] = (byte)bits;
            File.WriteAllBytes(Path.Combine(D, bits + "_Albedo.tga"), t);
        }
        var b = new byte[58]; b[0] = 66; b[1] = 77; b[10] = 54; b[14] = 40; b[18] = 1; b[22] = 1; b[26] = 1; b[28] = 32;
        File.WriteAllBytes(Path.Combine(D, "b_normal.bmp"), b);
        Touch("p.png");
        Gen("m_dropdownPrimary=Generate texture.txt", "m_dropdownTileOptions='t' (tile texture vertically)", "m_dropdownAlphaHint=masked", "m_dropdownCompression=dxt5", "m_modifyMap=true", "m_mipAlgorithm=true");
        string end = "Compression=dxt5 MipAlgorithm=tend-towards-opaque ";
        // Primary names come out in lower case, and AlphaHint is written only for the two TGA
        // albedos. The _normal BMP gets the normal-map hint and flipgreen from m_modifyMap, while
        // the empty PNG gets only Primary and the shared lines.
        Assert.Equal("Primary=32_albedo.tga Alpha=32_albedo.tga Tile=t AlphaHint=masked " + end, Read("32_Albedo.texture.txt"));
        Assert.Equal("Primary=24_albedo.tga Tile=t AlphaHint=masked " + end, Read("24_Albedo.texture.txt"));
        Assert.Equal("Primary=b_normal.bmp Alpha=b_normal.bmp Tile=t NormalMapHint=normalmap ModifyMap=flipgreen " + end, Read("b_normal.texture.txt"));
        Assert.Equal("Primary=p.png Tile=t " + end, Read("p.texture.txt"));
    }

    [Fact]
    public void AnExceptionEndsTheRunWithItsMessage()
    {
        Touch("A_lod0n.fbx");
        // A kuid version of abc makes the run fail; its message follows ERROR, and the run still
        // ends with Processing ...DONE.
        Assert.Matches("ERROR: .*\nProcessing ...DONE", Gen("m_kuidSource=<kuid:12345:1000>", "m_kuidVersionNum=abc").m_console.text);
    }

    [Theory]
    [InlineData("", "KUID field empty")]
    [InlineData("<kuid2:1:2>", "KUID is incorrect")]
    public void ABadKuidWritesItsMessageAndStartsNothing(string kuid, string message)
    {
        Touch("A_lod0n.fbx");
        // An empty field and a kuid2 tag with only two numbers are both refused before any output
        // folder is made.
        Assert.Contains(message, Gen("m_kuidSource=" + kuid).m_console.text);
        Assert.False(Directory.Exists(Path.Combine(D, "output")));
    }
}
