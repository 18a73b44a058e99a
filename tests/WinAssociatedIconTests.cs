/*
 * Runs the icon tool on one path and checks that it ends with 0 and prints a JSON object whose
 * Path is the resolved path and whose Base64Image decodes to PNG data: a plain file gives itself,
 * a shortcut its target, and a shortcut that does not exist an empty path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static Tests.Programs;

namespace Tests
{
    public class WinAssociatedIconTests
    {
        [Fact]
        public void AFileGivesItsPathAndAPngIcon()
        {
            var file = Path.GetTempFileName();
            AssertPrints(file, file);
        }

        [Fact]
        public void AShortcutGivesItsTarget()
        {
            AssertPrints(Path.Combine(Root, "tests", "data", "notepad.lnk"), @"C:\Windows\notepad.exe");
        }

        [Fact]
        public void AShortcutThatDoesNotExistGivesAnEmptyPathAndTheDefaultIcon()
        {
            AssertPrints(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lnk"), "");
        }

        [Fact]
        public void NoArgumentPrintsNothingAndEndsWith2()
        {
            // With no argument the tool ends with 2 and writes nothing to standard output.
            var run = Run(IconTool);
            Assert.Equal(2, run.ExitCode);
            Assert.Equal("", run.Output);
        }

        private static void AssertPrints(string argument, string path)
        {
            var run = Run(IconTool, argument);
            Assert.Equal(0, run.ExitCode);
            var json = JsonDocument.Parse(run.Output).RootElement;
            Assert.Equal(path, json.GetProperty("Path").GetString());
            var png = Convert.FromBase64String(json.GetProperty("Base64Image").GetString());
            // A PNG file opens with byte 0x89 followed by the letters P, N and G, so checking
            // those four bytes is enough.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        }
    }
}
