/*
 * Finds the repository root by walking up from the test output until the solution file appears.
 * The build configuration comes from the output folder's name, and together they give the paths to
 * the two programs. Start launches a program under mono with both streams redirected. Run waits
 * for it to end and collects everything, while ReadUntil reads a running process's output line by
 * line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the built programs under Mono, as a user would.
    /// </summary>
    internal static class Programs
    {
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);
        // The test assembly is built to tests/bin/CONFIGURATION/net10.0; the programs use the same configuration.
        private static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        public static readonly string VpnTool = Path.Combine(Root, "Jalvivia.VPN.Console", "bin", Configuration, "net48", "Jalvivia.VPN.Console.exe");
        public static readonly string IconTool = Path.Combine(Root, "WinAssociatedIcon", "bin", Configuration, "net48", "WinAssociatedIcon.exe");

        public static Process Start(string exe, params string[] args)
        {
            var info = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(exe);
            args.ToList().ForEach(info.ArgumentList.Add);
            return Process.Start(info);
        }

        public static (int ExitCode, string Output, string Error, int Id) Run(string exe, params string[] args)
        {
            using var process = Start(exe, args);
            // Both streams are drained concurrently before waiting, so a child that fills one pipe
            // cannot stall while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            // A child still running after 30 seconds fails the test instead of hanging it.
            Assert.True(process.WaitForExit(30000), $"{exe} {string.Join(" ", args)} did not end.");
            return (process.ExitCode, output.Result, error.Result, process.Id);
        }

        /// <summary>
        /// Reads standard output up to the expected line and returns the lines before it.
        /// </summary>
        public static string[] ReadUntil(Process process, string expected)
        {
            // Reading runs on a task so that the 30-second limit holds even while ReadLine blocks.
            // A null result means the output ended without the expected line, which also fails the
            // test.
            var read = Task.Run(() =>
            {
                var lines = new System.Collections.Generic.List<string>();
                for (var line = process.StandardOutput.ReadLine(); line != null; line = process.StandardOutput.ReadLine())
                {
                    if (line == expected)
                    {
                        return lines.ToArray();
                    }
                    lines.Add(line);
                }
                return null;
            });
            Assert.True(read.Wait(30000) && read.Result != null, $"No line {expected}.");
            return read.Result;
        }

        private static string FindRoot(string directory)
        {
            // Trailing slashes are trimmed so that GetDirectoryName moves up one level. The
            // recursion stops only when it finds the solution file.
            return File.Exists(Path.Combine(directory, "Jalvivia.slnx")) ? directory : FindRoot(Path.GetDirectoryName(directory.TrimEnd('/')));
        }
    }
}
