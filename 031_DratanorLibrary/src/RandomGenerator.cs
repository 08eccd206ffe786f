using System;

namespace Dratanor.Library
{
    /// <summary>
    /// Random values for nonces: the page object binder's per-binder render nonce and the SVG
    /// renderer's definition ids.
    /// </summary>
    public static class RandomGenerator
    {
        private const string c_letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// A string of the given length made of ASCII letters only, so it can stand inside XML ids.
        /// </summary>
        public static string String(int length)
        {
            var chars = new char[length];
            for (var i = 0; i < length; i++)
                chars[i] = c_letters[Random.Shared.Next(c_letters.Length)];
            return new string(chars);
        }
    }
}
