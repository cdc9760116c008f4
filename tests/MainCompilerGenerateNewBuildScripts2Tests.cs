using System.IO;
using Xunit;

public class MainCompilerGenerateNewBuildScripts2Tests : Scene
{
    [Fact]
    public void CopiesEachScriptWithThe44LinesRemdAndListsTheTzarcKuids()
    {
        Write("scripts/build.txt", "async archive-package \"44 a\"\nkeep this\n");
        Write("scripts/1 2.tzarc", "");

        Run<MainCompilerGenerateNewBuildScripts2>("m_debug=false", "m_directorySource=" + D);

        string output = Path.Combine(D, "output");
        Assert.Contains("REM async archive-package \"44 a\"\nkeep this\n", File.ReadAllText(Path.Combine(output, "build.txt")));
        Assert.Equal("<1:2>,\n", File.ReadAllText(Path.Combine(output, "kuid_listing.txt")));
    }
}
