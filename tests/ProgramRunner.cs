/*
 * Launches a built program under dotnet, with the whole script on standard input, its own
 * XDG_DATA_HOME and its own folder as working directory. It returns what the program printed, or
 * throws on a timeout or a nonzero exit. NewSaveFolder only names a unique temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Starts a built program as the README does, with its standard input piped from a script and
    /// its saves under a folder of the test's own (XDG_DATA_HOME), and returns what it printed.
    /// </summary>
    static class ProgramRunner
    {
        internal static string NewSaveFolder()
        {
            // The folder is not created here.
            return Path.Combine(Path.GetTempPath(), "organon-test-" + Guid.NewGuid());
        }

        internal static string Run(string programDll, string input, string saveFolder)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + programDll + "\"");
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            start.WorkingDirectory = Path.GetDirectoryName(programDll);
            start.Environment["XDG_DATA_HOME"] = saveFolder;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Closing stdin gives the program end of input once the script runs out.
                process.StandardInput.Close();
                string error = null;
                // Standard error is drained on another thread while standard output is read to the
                // end, so neither pipe can fill and stall the child.
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) error += e.Data + "\n"; };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                // 120000 ms is two minutes; Kill(true) also ends the child's descendants.
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException(programDll + " did not end at the end of its input");
                }
                // The wait without a timeout also lets the asynchronous stderr handler finish
                // before error is read.
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(programDll + " exited with " + process.ExitCode + ":\n" + output + error);
                return output;
            }
        }
    }
}
