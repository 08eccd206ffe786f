/*
 * Pairs a required metadata record with the Guid of the node it belongs to; the Guid itself is not
 * checked.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class PowerPointMetaDataNode
    {
        public PowerPointMetaDataNode(PowerPointMetaData metaData, Guid nodeId)
        {
            MetaData = metaData ?? throw new ArgumentNullException(nameof(metaData));
            NodeId   = nodeId;
        }

        public PowerPointMetaData MetaData { get; }
        public Guid               NodeId   { get; }
    }
}
