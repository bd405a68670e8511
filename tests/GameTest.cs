using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share static state (the engine's scene, Messenger, the navigation stack, the save folder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, on a fresh save folder with a cleared Messenger, and
/// hears every line that the engine and the stand-ins report.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "prank-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StaticRepository.HelpTabIndex = 0;
        StaticRepository.RecordingIsSupported = null;
        StaticRepository.EveryplayRecordExists = false;
        StaticRepository.LastRecordTumbnail = null;
        Host.Setup(SaveFolder, false, false);
        Engine.Printed += Lines.Add;
    }

    public void Dispose()
    {
        Engine.Printed -= Lines.Add;
        Engine.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }

    /// <summary>A user who agreed to the terms at the given age.</summary>
    protected static void Agreed(int age = 20)
    {
        SaveRepository.UserAge = age;
        SaveRepository.TermsAgreed = true;
    }

    /// <summary>Loads a scene as the game does and runs the frames of its start.</summary>
    protected static void Open(string scene) { Host.Open(scene); }

    /// <summary>Runs host commands, one frame after each.</summary>
    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Host.Execute(c);
    }

    protected static void Wait(float seconds) { Engine.Run(seconds); }

    protected static GameObject Find(string name) { return Host.Find(name); }
    protected static T Find<T>(string name) where T : Component { return Host.Find<T>(name); }
    protected static T Script<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected bool Reported(string text) { return Lines.Any(l => l.Contains(text)); }
    protected static string Scene { get { return Engine.ActiveScene; } }
    protected static string Text(string key) { return LocalisationService.GetText(key); }
}
