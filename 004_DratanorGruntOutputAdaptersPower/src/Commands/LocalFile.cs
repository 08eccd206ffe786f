/*
 * Holds a local file path tied to an export format, forcing the path's extension to match that
 * format when it is built. Copies with another directory or format go back through the
 * constructor, so each instance keeps that rule.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    using System;
    using System.Linq;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;

    public sealed class LocalFile
    {
        public string Directory => System.IO.Path.GetDirectoryName(this.Filepath);

        public string Filename => System.IO.Path.GetFileName(this.Filepath);

        public string Filepath { get; }

        public ExportFormat Format { get; }

        private readonly string[] _validExtensions = { ".pptx", ".pdf" };

        public LocalFile(string path, ExportFormat format)
        {
            // Format must be set first because EnsurePathHasCorrectExtension reads it.
            this.Format = format;
            this.Filepath = this.EnsurePathHasCorrectExtension(path);
        }

        /// <summary>
        /// A .pptx or .pdf extension is swapped for the format's extension, and any other is kept
        /// with the format's appended. With PDF, "deck.pptx" becomes "deck.pdf", "deck.txt" becomes
        /// "deck.txt.pdf" and "deck" becomes "deck.pdf". The check is case-sensitive, so
        /// "deck.PPTX" becomes "deck.PPTX.pdf".
        /// </summary>
        private string EnsurePathHasCorrectExtension(string inputPath)
        {
            var currentExtension = System.IO.Path.GetExtension(inputPath);

            if (!this._validExtensions.Contains(currentExtension))
            {
                return inputPath + GetFormatExtension(this.Format);
            }

            return System.IO.Path.ChangeExtension(inputPath, GetFormatExtension(this.Format));
        }

        internal LocalFile WithDirectory(string directory) =>
            new LocalFile(System.IO.Path.Combine(directory, this.Filename), this.Format);

        internal LocalFile WithExtension(ExportFormat format) => new LocalFile(this.Filepath, format);

        public static string GetFormatExtension(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.PowerPoint:
                    return ".pptx";
                case ExportFormat.PDF:
                    return ".pdf";
                default:
                    throw new ArgumentException(string.Format("Unknown export format: {0}", format));
            }
        }
    }
}
