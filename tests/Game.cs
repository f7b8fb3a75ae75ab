// Test helper: runs the program (play/) on a fresh engine with its own PlayerPrefs file and
// config, and keeps what it printed.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
	protected readonly string Folder = Path.Combine(Path.GetTempPath(), "stunt-" + Guid.NewGuid().ToString("N"));
	protected StringWriter Output = new StringWriter();
	readonly TextWriter _console = Console.Out;

	protected Game()
	{
		Directory.CreateDirectory(Folder);
		PlayerPrefs.path = Path.Combine(Folder, "playerprefs.txt");
		SfLibUserData.path = Path.Combine(Folder, "config.txt");
		CoreX.CxApi.Reset();
		Sparrow.Reset();
		Engine.Reset();
		Console.SetOut(Output);
	}

	// The config file, one key=value a line.
	protected void Config(string text)
	{
		File.WriteAllText(SfLibUserData.path, text);
		SfLibUserData.path = SfLibUserData.path;
	}

	// Starts the program with these commands on its input; returns what it printed.
	protected string Play(string commands)
	{
		Output.GetStringBuilder().Clear();
		Program.Play(new StringReader(commands));
		return Output.ToString();
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		Directory.Delete(Folder, true);
	}
}
