/*
 * Save writes a new GameData, fields included, as JSON to savedGames.json in
 * Application.persistentDataPath, making the folder first; Load reads that file when it exists and
 * lets the data write itself into the game.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Writes the game's progress to a file under Application.persistentDataPath and reads it back.
/// </summary>
public static class SaveLoad
{
	public delegate void LoadCompleted();

	public static event LoadCompleted OnLoadCompleted;

	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "savedGames.json"); }
	}

	public static void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonSerializer.Serialize(new GameData(), options));
	}

	public static void Load()
	{
		if (File.Exists(SavePath))
		{
			GameData data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(SavePath), options);
			data.WriteToGame();
		}
		// Raised even when no save file exists, so listeners also run on a first start.
		if (OnLoadCompleted != null) OnLoadCompleted();
	}
}
