/*
 * Named folder that yields a FileImageResource for each file whose extension is .jpg, .jpeg, .png
 * or .ico.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dratanor.Oak.Core.Resources
{
    public sealed class ResourceDirectory
    {
        private readonly DirectoryInfo _directory;

        public ResourceDirectory(string name, DirectoryInfo directory)
        {
            _directory = directory ?? throw new ArgumentNullException(nameof(directory));
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        /// <summary>
        /// As an iterator, nothing runs until enumeration, and each enumeration lists the folder
        /// again. A missing folder yields nothing, and subfolders are not searched.
        /// </summary>
        public IEnumerable<IImageResource> GetResources()
        {
            if (!_directory.Exists)
            {
                yield break;
            }

            var resources = _directory.GetFiles();

            foreach (var resource in resources)
            {
                // ToLower lets "Icon.PNG" match ".png". Other extensions, including none, are
                // skipped.
                switch (resource.Extension.ToLower())
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".ico":
                        yield return new FileImageResource(this, resource);

                        break;
                }
            }
        }
    }
}
