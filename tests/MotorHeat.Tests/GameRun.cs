using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MotorHeat.Tests
{
    /// <summary>
    /// Starts the game from Program (a process of its own, as a player would), feeds the
    /// controller script to its console and returns what it printed. Each test gets fresh save
    /// data, so runs of one test share it as restarts of the game do.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        public string StorageDir { get; } = NewStorageDir();

        /// <summary>The exit code of the last run.</summary>
        public int ExitCode { get; private set; }

        public string Play(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MotorHeat.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["XNA_STORAGE_DIR"] = StorageDir;
            using (Process game = Process.Start(start))
            {
                var error = game.StandardError.ReadToEndAsync();
                game.StandardInput.Write(string.Join("\n", lines) + "\n");
                game.StandardInput.Close();
                string output = game.StandardOutput.ReadToEnd();
                Assert.True(game.WaitForExit(60000), "the game did not end");
                ExitCode = game.ExitCode;
                Assert.True(error.Result == "", error.Result);
                return output;
            }
        }

        public void Dispose()
        {
            RemoveStorageDir(StorageDir);
        }

        /// <summary>A new folder under the temporary folder for a test's save data.</summary>
        public static string NewStorageDir()
        {
            return Path.Combine(Path.GetTempPath(), "motorheat-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Deletes a test's save data folder with all it holds.</summary>
        public static void RemoveStorageDir(string dir)
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>A file of the game's storage container.</summary>
        public string SaveFile(string name)
        {
            return Path.Combine(StorageDir, MotorHeatGame.ContainerName, name);
        }
    }
}
