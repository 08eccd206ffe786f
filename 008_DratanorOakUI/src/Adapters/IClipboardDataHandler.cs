/*
 * Writes a two-dimensional grid of keys to the clipboard in the given formats, and reads one back
 * as an optional grid of content.
 */
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.UI.Adapters
{
    public interface IClipboardDataHandler<TKey, TContent>
    {
        bool CanParseClipboardDataToContent();

        Maybe<TContent[,]> GetClipboardContent();

        void SetClipboardData(TKey[,] keys, IEnumerable<ClipboardFormat> formats);
    }
}
