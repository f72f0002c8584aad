using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, empty saved data and the game's static state at its start.
public abstract class EngineTest : IDisposable
{
	protected readonly List<string> Printed = new List<string>();

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Path.GetTempPath(), "tanks-tests-prefs"));
		PlayerPrefs.DeleteAll();
		Host.Reset();
		Host.Output = Printed.Add;
		PhotonNetwork.offlineMode = true;
		MainMenuDefaultNode.Instance.DefaultNodeName = string.Empty;
		LevelLoadingController.NextSingleLevel = 1;
		LevelLoadingController.CurrentSingleLevel = 1;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Host.Output = Console.WriteLine;
	}

	// Objects made inside wake up together afterwards, as a scene's do.
	protected static void Build(Action build)
	{
		Host.Build(build);
	}

	protected static void Frames(int count)
	{
		Host.Frames(count);
	}

	// The example's scenes, started as the program starts them; commands as typed in the example.
	protected static void StartExample()
	{
		Program.Start();
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return Object.FindObjectsOfType<T>().First(c => c.name == name);
	}

	protected static string[] ActiveNodes()
	{
		return Object.FindObjectsOfType<MenuNode>().Where(n => n.CurrentState == MenuState.Active).Select(n => n.name).ToArray();
	}
}
