// Stand-in for Stan's Assets' Google Play saved games, cut down to what a cloud save needs. Not the real
// library and no cloud is reached: each snapshot is a file "<name>.sav" in a local folder, the
// environment variable CLOUD_SAVE_DIR or else "cloudsave" under the working folder. Answers come at once.
using System;
using System.Collections.Generic;
using System.IO;
using SA.Common.Pattern;
using UnityEngine;

public class GP_Snapshot
{
	public string Name { get; private set; }
	public byte[] Data { get; private set; }

	public GP_Snapshot(string name, byte[] data)
	{
		Name = name;
		Data = data;
	}
}

public class GP_SavedGamesResult
{
	public bool IsSucceeded { get; private set; }
	/// <summary>
	/// The stored snapshots for a load, the written one for a save; empty on failure.
	/// </summary>
	public List<GP_Snapshot> Snapshots { get; private set; }

	public GP_SavedGamesResult(bool isSucceeded, List<GP_Snapshot> snapshots)
	{
		IsSucceeded = isSucceeded;
		Snapshots = snapshots;
	}
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SavedGamesResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SavedGamesResult> ActionGameSaveResult;

	private static string Folder
	{
		get
		{
			string folder = Environment.GetEnvironmentVariable("CLOUD_SAVE_DIR");
			return string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "cloudsave") : folder;
		}
	}

	/// <summary>
	/// Raises ActionAvailableGameSavesLoaded with every stored snapshot, by name.
	/// </summary>
	public void LoadAvailableSavedGames()
	{
		GP_SavedGamesResult result;
		try
		{
			List<GP_Snapshot> snapshots = new List<GP_Snapshot>();
			if (Directory.Exists(Folder))
			{
				string[] files = Directory.GetFiles(Folder, "*.sav");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
					snapshots.Add(new GP_Snapshot(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
			}
			result = new GP_SavedGamesResult(true, snapshots);
		}
		catch (IOException e)
		{
			Debug.Log("Saved games: load failed: " + e.Message);
			result = new GP_SavedGamesResult(false, new List<GP_Snapshot>());
		}
		Debug.Log("Saved games: " + result.Snapshots.Count + " snapshot(s) loaded");
		if (ActionAvailableGameSavesLoaded != null)
			ActionAvailableGameSavesLoaded(result);
	}

	/// <summary>
	/// Writes (or overwrites) the snapshot called name, then raises ActionGameSaveResult. The name must be
	/// usable as a file name; the description is only logged.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, byte[] data)
	{
		GP_SavedGamesResult result;
		try
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(Path.Combine(Folder, name + ".sav"), data);
			result = new GP_SavedGamesResult(true, new List<GP_Snapshot> { new GP_Snapshot(name, data) });
		}
		catch (IOException e)
		{
			Debug.Log("Saved games: save failed: " + e.Message);
			result = new GP_SavedGamesResult(false, new List<GP_Snapshot>());
		}
		Debug.Log("Saved games: snapshot " + name + " (" + description + ") " + (result.IsSucceeded ? "saved" : "not saved"));
		if (ActionGameSaveResult != null)
			ActionGameSaveResult(result);
	}
}
