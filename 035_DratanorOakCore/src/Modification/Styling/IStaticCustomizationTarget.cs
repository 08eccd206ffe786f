/*
 * Equatable target that yields a syntax node selector and tests containment in another target
 * through IsSubsetOf.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using System;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IStaticCustomizationTarget : IEquatable<IStaticCustomizationTarget>
{
    ISyntaxNodeSelector GetSelector();
    bool IsSubsetOf(IStaticCustomizationTarget target);
}
