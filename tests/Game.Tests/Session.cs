using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player for a test: a fresh engine over its own prefs file, the console output
/// captured, commands given as the player types them.
/// </summary>
public sealed class Session : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	public Session()
	{
		Environment.SetEnvironmentVariable("PREFS_FILE", PrefsFile);
		Engine.Reset();
		Console.SetOut(output);
	}

	/// <summary>Starts the player on a scene, as `dotnet run --project host -- --scene NAME` does.</summary>
	public Session Start(string scene = "presplash", int seed = 1)
	{
		Program.Start(scene, seed);
		return this;
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands)
			Program.Command(command);
		return output.ToString().Substring(from);
	}

	/// <summary>Quits and starts again on the same prefs file.</summary>
	public Session Restart(string scene = "presplash")
	{
		Run("quit");
		Engine.Reset();
		return Start(scene);
	}

	public string Output { get { return output.ToString(); } }

	public void Dispose()
	{
		Console.SetOut(console);
		Engine.Reset();
		File.Delete(PrefsFile);
	}
}
