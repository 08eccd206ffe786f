/*
 * Wraps one resource data object for clipboard exchange under the GruntDataFormat identifier. A
 * nested composite serializer registers ClipboardData as member 0.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Exchange format for clipboard data.
/// </summary>
public sealed class GruntClipboardDataContainer
{
    /// <summary>
    /// Identifier
    /// </summary>
    public const string GruntDataFormat = "GruntObject";

    public GruntClipboardDataContainer(IResourceData gruntClipboardData)
    {
        // A null argument throws, so instances built through this constructor always hold data.
        ClipboardData = gruntClipboardData ?? throw new ArgumentNullException(nameof(gruntClipboardData));
    }

    public IResourceData ClipboardData { get; }

    #region Serializer
    public sealed class Serializer : CompositeSerializer<GruntClipboardDataContainer>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
            
            this.RegisterMember<IResourceData>(0, nameof(ClipboardData));
        }
    }
    #endregion
}
