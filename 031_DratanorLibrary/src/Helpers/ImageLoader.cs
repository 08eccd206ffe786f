using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
namespace Dratanor.Library.Helpers
{
    /// <summary>
    /// Static loader for loading disk images.
    /// </summary>
    public static class ImageLoader
    {



        /// <summary>
        /// Loads an image as an <see cref="Image"/> from the Content folder.
        /// </summary>
        /// <param name="filename">The file name relative to the Content folder.</param>
        /// <returns>The loaded image.</returns>
        /// <exception cref="Exception">Thrown if the file does not exist in the Content folder or could not be loaded.</exception>
        public static Image LoadImage(string filename)
        {
            // Every listed directory is tried in order, and a hit in a later one replaces an image
            // found in an earlier one.
            var directories = new List<string>
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content")
            };

            Image? image = null;
            foreach (var dir in directories)
            {
                try
                {
                    var file = new FileInfo(Path.Combine(dir, filename));
                    if (file.Exists)
                    {
                        // Image.FromFile keeps the file locked until the returned image is
                        // disposed.
                        image = Image.FromFile(file.FullName);
                    }
                }
                catch
                {
                    // ignore the error and move on to the next one
                }
            }

            // A missing file and a file that failed to load both end here with the same exception.
            if (image == null)
            {
                // we give up
                throw new Exception("File does not exist.");
            }

            return image;
        }


    }
}
