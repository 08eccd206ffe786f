/*
 * An image file on disk whose bytes are read and SHA-1 hashed only when ContentHash is first read.
 * Both results are cached in Lazy fields, so the file is read at most once per instance. Equals
 * treats two file images as equal when their sizes and hashes match, regardless of path or name.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Dratanor.Oak.Core.Resources
{
    public class FileImageResource : IImageResource
    {
        private readonly Lazy<byte[]> _contentHash;
        private readonly Lazy<byte[]> _content;
        private readonly ResourceDirectory _directory;
        private readonly FileInfo _file;

        public FileImageResource(ResourceDirectory directory, FileInfo file)
        {
            _directory = directory ?? throw new ArgumentNullException(nameof(directory));
            _file = file ?? throw new ArgumentNullException(nameof(file));
            // Lazy's default mode is thread-safe and caches a factory exception, so a failed read
            // is rethrown on every later ContentHash access.
            _content = new Lazy<byte[]>(GetFileBytes);
            _contentHash = new Lazy<byte[]>(CalculateHash);
        }

        public byte[] ContentHash => _contentHash.Value;
        public string FullPath => _file.FullName;
        public string Name => _file.Name ?? "";
        public long Size => _file.Length;

        private byte[] CalculateHash()
        {
            var content = _content.Value;
            var sha1 = new SHA1Managed();

            return sha1.ComputeHash(content);
        }

        /// <summary>
        /// Only another FileImageResource can be equal. Sizes are compared first so that files of
        /// different length are rejected without being read.
        /// </summary>
        public bool Equals(IImageResource other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (!(other is FileImageResource otherImage))
            {
                return false;
            }

            if (Size != otherImage.Size)
            {
                return false;
            }

            if (!ContentHash.SequenceEqual(otherImage.ContentHash))
            {
                return false;
            }

            return true;
        }

        protected byte[] GetFileBytes()
        {
            // Reads the entire file into memory in one call.
            return File.ReadAllBytes(_file.FullName);
        }
    }
}
