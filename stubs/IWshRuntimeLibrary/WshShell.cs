// Stand-in for the Windows Script Host shell object (WshShell), which COM provides on Windows and
// nothing provides here. It has only CreateShortcut, whose shortcut reads its TargetPath from the
// .lnk file itself (the Shell Link binary format): the local base path in the link's LinkInfo.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            // Header fields: LinkFlags at 0x14; the header is 0x4C bytes long.
            private const int LinkFlagsOffset = 0x14, HeaderSize = 0x4C;
            private const int HasLinkTargetIdList = 0x1, HasLinkInfo = 0x2, VolumeIdAndLocalBasePath = 0x1;

            public WshShortcut(string fullName)
            {
                FullName = fullName;
                TargetPath = ReadLocalBasePath(File.ReadAllBytes(fullName));
            }

            public string FullName { get; }
            public string TargetPath { get; set; }

            private static string ReadLocalBasePath(byte[] link)
            {
                var flags = BitConverter.ToInt32(link, LinkFlagsOffset);
                var linkInfo = HeaderSize;
                if ((flags & HasLinkTargetIdList) != 0)
                {
                    linkInfo += 2 + BitConverter.ToUInt16(link, linkInfo);
                }
                // LinkInfo: LinkInfoFlags at +8, LocalBasePathOffset at +16.
                if ((flags & HasLinkInfo) == 0 || (BitConverter.ToInt32(link, linkInfo + 8) & VolumeIdAndLocalBasePath) == 0)
                {
                    return "";
                }
                var start = linkInfo + BitConverter.ToInt32(link, linkInfo + 16);
                return Encoding.Default.GetString(link, start, Array.IndexOf(link, (byte)0, start) - start);
            }
        }
    }
}
