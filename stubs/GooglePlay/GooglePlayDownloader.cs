// Stand-in for the expansion-file downloader plug-in (a device service): the device's storage is
// the folder that OBB_FOLDER names (by default GameStandIn/obb in the user's local data folder). The main expansion
// file is any main.*.obb there; FetchOBB puts a blank one there, as the device's download would.
using System;
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		string folder = Environment.GetEnvironmentVariable("OBB_FOLDER");
		if (string.IsNullOrEmpty(folder))
			folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn", "obb");
		return Path.GetFullPath(folder);
	}

	/// <summary>The main expansion file in the folder, or null when there is none.</summary>
	public static string GetMainOBBPath(string expansionFilePath) { return Find(expansionFilePath, "main.*.obb"); }

	/// <summary>The patch expansion file in the folder, or null when there is none.</summary>
	public static string GetPatchOBBPath(string expansionFilePath) { return Find(expansionFilePath, "patch.*.obb"); }

	static string Find(string folder, string pattern)
	{
		if (!Directory.Exists(folder)) return null;
		string[] files = Directory.GetFiles(folder, pattern);
		return files.Length > 0 ? files[0] : null;
	}

	/// <summary>Downloads the main expansion file into the folder.</summary>
	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "main.1.game.obb"), new byte[0]);
	}
}
