/*
 * Strips absolute Windows file paths from log text so entries keep only the extension, or the file
 * name for DLLs. StripFilePaths returns empty for null or whitespace input. It replaces paths
 * first, then runs the pptx pass, which replaces everything from the first colon through the last
 * pptx on a line.
 */
using System;
using System.Text.RegularExpressions;

namespace Dratanor.Logging.Helpers
{
    public static partial class TextHelper
    {
        [GeneratedRegex(@":.*.pptx")]
        private static partial Regex PptxRegex();

        /// <summary>
        /// Group 1 is the last path segment and group 2 its three- or four-letter extension.
        /// </summary>
        [GeneratedRegex(@"[a-zA-Z]+:\\(?:.*\\)?([^\\/:*?""<>|\r\n]+\.([a-zA-Z]{3,4}))")]
        private static partial Regex AbsolutePathRegex();

        public static string StripFilePaths(string original)
        {
            if (string.IsNullOrWhiteSpace(original))
                return string.Empty;

            var text = original;
            text = AbsolutePathRegex().Replace(text, StripFilePath);
            text = PptxRegex().Replace(text, ": filename.pptx");
            return text;
        }
        
        private static string StripFilePath(Match match)
        {
            var filename = match.Groups[1].Value; // e.g. "file.ext"
            var extension = match.Groups[2].Value; // e.g. "ext"

            // Preserve very specific content paths:
            // match.Value is the whole matched path (e.g. "C:\Grunt\Content\...")
            if (match.Value.Contains("Grunt\\Content"))
                return match.Value;

            // replace absolute path with a relative, pseudonymized filename token
            if (string.Equals(extension, "dll", StringComparison.OrdinalIgnoreCase))
                return @"..\" + filename;
            // For example C:\Users\a\notes.docx becomes ..\filename.docx, while C:\App\lib.dll
            // becomes ..\lib.dll.
            return @"..\filename."+extension;
        }
    }
}
