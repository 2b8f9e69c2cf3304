/*
 * Base class for game tests. Its constructor resets the environment variables, static flags,
 * singletons, scene objects and sign-in that all tests share, and Dispose removes the temporary
 * data folder. Parallel runs are disabled for the assembly because tests read and reset the same
 * statics.
 */
using System;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a new run of the game: its own PLAYER_DATA, online, signed out, no objects.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Console output is redirected into this writer so tests can assert on logged text; each test
    /// instance gets its own writer.
    /// </summary>
    protected readonly StringWriter log = new StringWriter();
    /// <summary>
    /// A new temporary folder per test, exposed through PLAYER_DATA and deleted recursively in
    /// Dispose.
    /// </summary>
    readonly string dataDir = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYER_DATA", dataDir);
        Environment.SetEnvironmentVariable("OFFLINE", null);
        Environment.SetEnvironmentVariable("PLAYER_NAME", "Test Player");
        foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
            Object.Destroy(gameObject);
        PlayGameServices.signOut();
        GameSave.instance = null;
        OnlineAPIHelper.instance = null;
        RALVENIXGameConstants.isPhoneX = RALVENIXGameConstants.allowContinue = RALVENIXGameConstants.directCloudLoad = false;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Directory.Delete(dataDir, true);
    }
}
