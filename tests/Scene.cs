using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tools keep static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a tool through example's scene code, as the command line does, on a folder of its own.</summary>
public abstract class Scene : IDisposable
{
    protected readonly string D = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));

    protected Scene()
    {
        Directory.CreateDirectory(D);
    }

    public void Dispose()
    {
        Directory.Delete(D, true);
    }

    protected T Run<T>(params string[] args) where T : MonoBehaviour
    {
        string[] all = new string[args.Length + 1];
        all[0] = typeof(T).Name;
        args.CopyTo(all, 1);
        Assert.Equal(0, Program.Run(all, out MonoBehaviour tool));
        return (T)tool;
    }

    /// <summary>Clicks a button again once the run that Run started has ended, and runs the scene's
    /// frames until no coroutine is left, as a user who presses it twice in one session.</summary>
    protected static void ClickAgain(UIButton a_button)
    {
        UIEventListener.Get(a_button.gameObject).onClick(a_button.gameObject);
        MethodInfo runFrame = typeof(MonoBehaviour).GetMethod("RunFrame", BindingFlags.Static | BindingFlags.NonPublic);
        for (int frames = 0; frames < Program.MaxFrames && (bool)runFrame.Invoke(null, null); frames++) { }
    }

    /// <summary>Writes a file below D, making its folders.</summary>
    protected string Write(string a_relativePath, string a_contents)
    {
        string path = Path.Combine(D, a_relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, a_contents);
        return path;
    }
}
