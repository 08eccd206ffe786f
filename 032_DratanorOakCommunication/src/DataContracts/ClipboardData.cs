/*
 * Base type for clipboard payloads that remembers a hash of the clipboard's text, so a later check
 * can tell whether the clipboard still holds that text. Call MakeHashCode first, because HashCode
 * stays 0 until it runs.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Communication.DataContracts
{
    public abstract class ClipboardData
    {
        public int HashCode { get; private set; }

        public bool IsCurrent()
        {
            var currentClipboardString = System.Windows.Clipboard.GetText();

            if (string.IsNullOrEmpty(currentClipboardString))
                return false;

            // Empty or missing text has already returned false, so the result depends on the two
            // hashes being equal.
            return HashCode == currentClipboardString.GetHashCode();
        }

        public void MakeHashCode()
        {
            var clipboardContent = System.Windows.Clipboard.GetText();

            // Empty text gets an exception instead of a stored hash.
            if (string.IsNullOrEmpty(clipboardContent))
                throw new InvalidOperationException("Clipboard is empty");

            HashCode = clipboardContent.GetHashCode();
        }

        public sealed class Serializer : CompositeSerializer<ClipboardData>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<int>(0, nameof(HashCode));
            }
        }
    }
}
