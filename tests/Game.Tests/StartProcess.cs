using System;
using System.Diagnostics;
using System.IO;

// Runs the start (Start.dll beside the tests) in its own process with typed commands, as a player
// would, on a data folder of the test's own; returns all that it printed.
public static class StartProcess
{
	public static string NewDataPath()
	{
		return Directory.CreateTempSubdirectory("game-test-").FullName;
	}

	public static string Run(string dataPath, params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.UseShellExecute = false;
		info.WorkingDirectory = AppContext.BaseDirectory;
		info.Environment["GAME_DATA_PATH"] = dataPath;
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			if (!process.WaitForExit(180000))
			{
				process.Kill();
			}
			return output + error.Result;
		}
	}
}
