/*
 * Supplies serialization timestamps from the current UTC clock, and the lookup never fails.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    internal sealed class SerializationTimestampProvider : ITimestampProvider
    {
        public bool TryGetTimestamp(out long timestamp)
        {
            // ToBinary packs the tick count and the UTC kind into one long.
            timestamp = DateTime.UtcNow.ToBinary();
    
            return true;
        }
    }
}
