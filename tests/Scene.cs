using System;
using System.IO;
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

    /// <summary>Writes a file below D, making its folders.</summary>
    protected string Write(string a_relativePath, string a_contents)
    {
        string path = Path.Combine(D, a_relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, a_contents);
        return path;
    }
}
