// What the tests share: a fresh start of a scene built by the start, typed input, and lookups.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    // No prefs, no reported score and nothing left of another test, the kept music included.
    protected void Start(string scene)
    {
        PlayerPrefs.DeleteAll();
        GooglePlayGames.PlayGamesPlatform.ClearScores();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            UnityEngine.Object.Destroy(root.gameObject);
        }
        Console.SetOut(output);
        Program.Load(scene);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Command(line);
        }
    }

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    protected static T[] FindAll<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();
}
