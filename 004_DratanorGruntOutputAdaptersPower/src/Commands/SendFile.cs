using System;
using System.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Data class for a source and a destination file.
    /// </summary>
    public sealed class SendFile
    {
        /// <summary>
        /// Gets the destination filepath
        /// </summary>
        public String DestinationFilepath { get; }

        /// <summary>
        /// Gets the destination folder
        /// </summary>
        public String DestinationFolder { get; }

        /// <summary>
        /// Gets the source filepath
        /// </summary>
        public String SourceFilepath { get; }

        /// <summary>
        /// Gets the source folder
        /// </summary>
        public String SourceFolder { get; }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public SendFile(String sourcePath, String destinationPath)
        {
            // Both paths are required; null fails at construction, not when folders are read.
            SourceFilepath = sourcePath ?? throw new ArgumentNullException(nameof(sourcePath));
            DestinationFilepath = destinationPath ?? throw new ArgumentNullException(nameof(destinationPath));

            // GetDirectoryName returns null for a root path, so the folder properties may be null
            // even though the file paths never are.
            SourceFolder = Path.GetDirectoryName(SourceFilepath);
            DestinationFolder = Path.GetDirectoryName(DestinationFilepath);
        }
    }
}
