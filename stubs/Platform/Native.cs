// Stand-in for the game's Native bridge to the phone's plugin: version from Application.version, a clipboard kept in memory.
using UnityEngine;

namespace TELRELIN
{
    public static class Native
    {
        static string copiedString;

        public static string GetVersionName()
        {
            return Application.version;
        }

        public static string GetVersionCode()
        {
            return Application.version;
        }

        /// <summary>Copies the text, as to the clipboard.</summary>
        public static void OnCopyString(string text)
        {
            copiedString = text;
        }

        /// <summary>The text last copied.</summary>
        public static string GetCopiedString()
        {
            return copiedString;
        }
    }
}
