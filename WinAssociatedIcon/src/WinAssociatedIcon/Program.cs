/*
 * Command-line tool that prints one JSON object for a single path argument. Main resolves .lnk
 * shortcuts to their target through the Windows Script Host COM object, then extracts the file's
 * associated icon and Base64-encodes its bitmap bytes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Dynamic;
using Newtonsoft.Json;
using IWshRuntimeLibrary;
using WinAssociatedIcon.Enums.ExitCodes;
using WinAssociatedIcon.Interfaces;

namespace WinAssociatedIcon
{
    internal class ResponseJson : IResponseJson
    {
        public string Base64Image { get; set; }
        public string Path { get; set; }
    }


    internal class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length == 1)
            {
                ResponseJson response = new ResponseJson();
                response.Path = args[0].Trim();
                // The check is case-sensitive, so ".LNK" paths stay unresolved, and a shortcut
                // that does not exist yields an empty Path.
                if (response.Path.EndsWith(".lnk"))
                {
                    response.Path = getShortcutTarget(response.Path);
                }
                // The icon comes from the argument as given, not from the resolved target.
                response.Base64Image = getIconAsBase64(args[0]);
                Console.WriteLine(JsonConvert.SerializeObject(response));
            }
            else
            {
                // Nothing is printed here, only exit code 2 is set.
                Environment.ExitCode = (int)ExitCodes.BadArguments;
            }
        }

        private static string getIconAsBase64(string path)
        {
            // A path that does not exist gets the generic application icon instead of an
            // exception.
            Icon ico = SystemIcons.Application;
            if (File.Exists(path))
            {
                ico = Icon.ExtractAssociatedIcon(path);
            }

            ImageConverter converter = new ImageConverter();
            return Convert.ToBase64String((byte[])converter.ConvertTo(ico.ToBitmap(), typeof(byte[])));
        }

        private static string getShortcutTarget(string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }

            var shell = new WshShell();
            IWshShortcut link = (IWshShortcut)shell.CreateShortcut(path);
            return link.TargetPath;
        }
    }
}
