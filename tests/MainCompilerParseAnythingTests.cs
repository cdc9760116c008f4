using System.IO;
using Xunit;

public class MainCompilerParseAnythingTests : Scene
{
    [Fact]
    public void WritesARowPerFileWithItsKuidNameAuthorEmailAndLicence()
    {
        Write("asset1/config.txt", "kuid <kuid:100:200>\nusername \"Red Box\"\nauthor \"Jo Bloggs\"\ncontact-email \"jo@example.com\"\nlicense \"CC-BY\"\n");
        Write("asset2/notes.rtf", "nothing here\n");

        Run<MainCompilerParseAnything>("m_debug=false", "m_directorySource=" + D);

        Assert.Equal("<kuid:100:200>,\"Red Box\",\"Jo Bloggs\",contact-email \"jo@example.com\",\"CC-BY\",\n\n",
            File.ReadAllText(Path.Combine(D, "output", "output.txt")));
    }
}
