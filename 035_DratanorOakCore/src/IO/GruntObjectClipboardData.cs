/*
 * Wraps resource data so it can be placed on the clipboard under a named format, and serializes it
 * as one member.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.IO
{
    public sealed class GruntObjectClipboardData
    {
        public const string GruntDataFormat = "GruntObject";

        public GruntObjectClipboardData(IResourceData gruntClipboardData)
        {
            ClipboardData = gruntClipboardData ?? throw new ArgumentNullException(nameof(gruntClipboardData));
        }
        
        public IResourceData ClipboardData { get; }
        
        /// <summary>
        /// With SkipConstructor set, deserialized instances bypass the constructor's null check;
        /// ClipboardData is stored under member id 0.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<GruntObjectClipboardData>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<IResourceData>(0, "ClipboardData");
            }
        }
    }
}
