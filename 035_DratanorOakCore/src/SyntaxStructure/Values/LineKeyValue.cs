/*
 * Maps a stored line key to a fixed Line pattern and reports it with the origin given at
 * construction. The result never depends on the resolution context, which is why ToLine can
 * produce it without one.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class LineKeyValue : ISyntaxPropertyValue<Line>
{
    private readonly Library.Serializable.References.Key _lineKey;
    private readonly PropertyOrigin _origin;

    public LineKeyValue(Library.Serializable.References.Key lineKey, PropertyOrigin origin)
    {
        _lineKey = lineKey;
        _origin = origin;
    }

    private Line ResolveValueCore()
    {
        // Keys 0 through 5 are checked in turn. Key 0 and any key outside that range both give
        // Line.Solid, so an unknown key never fails.
        if (_lineKey == Library.Serializable.References.Key.FromInt32(0))
            return Line.Solid;

        if (_lineKey == Library.Serializable.References.Key.FromInt32(1))
            return new Line(1f, 3f);

        if (_lineKey == Library.Serializable.References.Key.FromInt32(2))
            return new Line(2f, 3f);

        if (_lineKey == Library.Serializable.References.Key.FromInt32(3))
            return new Line(4f, 3f);

        if (_lineKey == Library.Serializable.References.Key.FromInt32(4))
            return new Line(6f, 3f);

        if (_lineKey == Library.Serializable.References.Key.FromInt32(5))
            return new Line(1f, 1f);

        return Line.Solid;
    }

    public ITraceableValue<Line> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Line> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // The origin is the one supplied to the constructor, whatever the context.
        var value = ResolveValueCore();
        return new TraceableValue<Line>(value, _origin);
    }

    /// <summary>
    /// Directly returns the resolved line value without requiring resolution context.
    /// </summary>
    public Line ToLine() => ResolveValueCore();
}
