/*
 * Looks up a blending mode by a general Key; the method is marked Obsolete, so each call raises a
 * compiler warning.
 */
using Dratanor.Library.BlendingModes;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IBlendingModeSelector
{
    [Obsolete("Replace key with specific blending mode key")]
    IBlendingMode GetByKey(Key blendingModeKey);
}
