/*
 * Rejects every node; the shared Instance holds no state, so one copy serves all callers.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FalseSelector : ISyntaxNodeSelector
{
    public static readonly FalseSelector Instance = new();

    public FalseSelector()
    {
    }

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver) =>
        false;
}
