/*
 * Derives short six-character codes from data by hashing it with SHA-256 and mapping the first six
 * hash bytes onto a 33-symbol alphabet. The same input always gives the same code, and instances
 * compare and hash by that code alone, so they can serve as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public sealed class Identifier : IEquatable<Identifier>
    {
        private static readonly string s_chars = "123456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        public static Identifier Generate(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(data);
                var result = new char[6];
                // Only the first six of the 32 hash bytes are used, one symbol per byte.
                Fill(result, hash, 6);
                return new Identifier(new string(result));
            }
        }

        public static Identifier Generate(string data)
        {
            // Text is encoded as UTF-16 little-endian, so a string and its UTF-16 bytes give the
            // same code.
            return Generate(Encoding.Unicode.GetBytes(data));
        }

        private readonly string _code;

        private Identifier(string code)
        {
            _code = code;
        }

        private static void Fill(char[] result, byte[] data, int length)
        {
            for (var i = 0; i < length; i++)
            {
                // Each byte is reduced modulo 33. For example, byte 200 gives 200 % 33 = 2, which
                // selects '3'.
                var index = data[i] % (ulong)(s_chars.Length);
                result[i] = s_chars[(int)index];
            }
        }

        public bool Equals(Identifier other)
        {
            return other != null && _code == other._code;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Identifier);
        }

        public override int GetHashCode()
        {
            var hashCode = -1848057237;
            // Depends only on _code, matching Equals, so equal identifiers get equal hashes.
            hashCode = hashCode + EqualityComparer<string>.Default.GetHashCode(_code);
            return hashCode;
        }

        public override string ToString()
        {
            return _code;
        }

        public static bool operator ==(Identifier left, Identifier right)
        {
            // The default comparer checks for null first, so two null references compare equal.
            return EqualityComparer<Identifier>.Default.Equals(left, right);
        }

        public static bool operator !=(Identifier left, Identifier right)
        {
            return !(left == right);
        }
    }
}
