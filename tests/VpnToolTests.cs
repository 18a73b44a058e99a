/*
 * Each test runs the VPN tool as its own process, through Run for a process that ends or Start for
 * one that keeps running, and checks its exit code, output or log file. Every test makes a fresh
 * connection name with NewName, so no test finds another's entry or connection. A test that holds
 * a master waits for Event:CONNECTED in its output before acting, and "-s" stands as the probe of
 * state: it ends with 10 while a matching connection is active and 0 once none is.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using static Tests.Programs;

namespace Tests
{
    /// <summary>
    /// One class, so that its tests run one at a time on the shared phonebook.
    /// </summary>
    public class VpnToolTests
    {
        [Fact]
        public void HelpPrintsTheUsageAndArgumentErrorsEndWith2()
        {
            // Help ends with 0, while each malformed call below ends with 2: no arguments at all,
            // a connect call without -p, a type GRE that the tool does not accept (sstp is
            // accepted later), and an unknown argument.
            var help = Run(VpnTool, "--help");
            Assert.Equal(0, help.ExitCode);
            Assert.StartsWith("Jalvivia VPN adapter tool. Usage:", help.Output);
            Assert.Contains("-p, --pass, --password\tCredentials password", help.Output);

            Assert.Equal(2, Run(VpnTool).ExitCode);
            Assert.Equal(2, Run(VpnTool, "-c", "-n", NewName(), "-h", "localhost", "-u", "user").ExitCode);
            Assert.Equal(2, Run(VpnTool, "-c", "-n", NewName(), "-h", "localhost", "-u", "user", "-p", "secret", "-t", "GRE").ExitCode);
            Assert.Equal(2, Run(VpnTool, "-s", "--unknown").ExitCode);
        }

        [Fact]
        public void ConnectHoldsTheConnectionUntilItIsDisconnected()
        {
            var name = NewName();
            // The master keeps running while the connection holds, so it is disposed at the end of
            // the test even if an assertion fails first.
            using var master = Start(VpnTool, "-c", "-n", name, "-h", "localhost", "-u", "user", "-p", "secret", "-t", "sstp", "-k", "key");
            Assert.Contains(ReadUntil(master, "Event:CONNECTED"), line => line.StartsWith("Event:State:"));
            // '*' stands for any run of characters, and case is ignored.
            Assert.Equal(10, Run(VpnTool, "-s", "-n", name.Substring(0, 20).ToUpperInvariant() + "*").ExitCode);

            // Disconnecting from a second process must also end the master, with 0, and leave no
            // matching connection.
            Assert.Equal(0, Run(VpnTool, "-d", "-n", name).ExitCode);
            Assert.True(master.WaitForExit(10000));
            Assert.Equal(0, master.ExitCode);
            Assert.Equal(0, Run(VpnTool, "-s", "-n", name).ExitCode);
        }

        [Fact]
        public void ConnectToAHostThatDoesNotResolveEndsWith4()
        {
            // The .invalid domain never resolves, so the dial fails and the tool reports that with
            // 4.
            Assert.Equal(4, Run(VpnTool, "-c", "-n", NewName(), "-h", "no-such-host.invalid", "-u", "user", "-p", "secret").ExitCode);
        }

        [Fact]
        public void TheWatcherHangsUpWhenTheMasterIsKilled()
        {
            var name = NewName();
            using var master = Start(VpnTool, "-c", "-n", name, "-h", "localhost", "-u", "user", "-p", "secret");
            ReadUntil(master, "Event:CONNECTED");
            // Killing the master gives it no chance to hang up, so the hang-up has to come from
            // the watcher that the master started.
            master.Kill();
            AssertHungUp(name);
        }

        [Fact]
        public void TheMasterEndsWithTheMainApplicationAndIsHungUp()
        {
            var name = NewName();
            // A sleeping process plays the main application; its id goes to the master through -w,
            // so killing it must end the master with 0 and hang up.
            using var mainApp = Process.Start("sleep", "60");
            using var master = Start(VpnTool, "-c", "-n", name, "-h", "localhost", "-u", "user", "-p", "secret", "-w", mainApp.Id.ToString());
            ReadUntil(master, "Event:CONNECTED");
            mainApp.Kill();
            Assert.True(master.WaitForExit(10000));
            Assert.Equal(0, master.ExitCode);
            AssertHungUp(name);
        }

        [Fact]
        public void ARunLogsToTheFileAndWithVerboseToStandardError()
        {
            // Without -n, the default connection name is used.
            var run = Run(VpnTool, "-d", "-v");
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("Disconnecting default-connection.example", run.Error);

            // The log file is shared by every run, so only lines that carry this run's process id
            // between '|' signs are kept, and they must open with Start and close with Completed.
            var log = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(VpnTool), "logs", "log.txt"))
                .Where(line => line.Contains($"|{run.Id}|")).ToArray();
            Assert.EndsWith("|Start.", log.First());
            Assert.EndsWith("|Completed.", log.Last());
        }

        private static string NewName()
        {
            return "test-" + Guid.NewGuid().ToString("N");
        }

        private static void AssertHungUp(string name)
        {
            // The hang-up happens in another process, so "-s" is retried up to 20 times, 500 ms
            // apart, for about ten seconds, before the last call asserts.
            for (var i = 0; i < 20 && Run(VpnTool, "-s", "-n", name).ExitCode != 0; i++)
            {
                Thread.Sleep(500);
            }
            Assert.Equal(0, Run(VpnTool, "-s", "-n", name).ExitCode);
        }
    }
}
