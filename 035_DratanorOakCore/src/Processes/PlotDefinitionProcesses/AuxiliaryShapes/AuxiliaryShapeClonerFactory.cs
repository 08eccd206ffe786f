/*
 * Picks the cloner that fits an auxiliary shape type. Textbox and Rectangle share one cloner,
 * because the rectangle cloner carries over ShapeType. IsSupported has to list exactly the types
 * the switch handles, or a caller that checks it first can still hit the NotSupportedException
 * thrown from GetCloner.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public static class AuxiliaryShapeClonerFactory {
    /// <summary>
    /// A unique key is made once per cloner here, so every copy that cloner returns carries that
    /// same key.
    /// </summary>
    public static IAuxiliaryShapeCloner GetCloner(AuxiliaryShapeType auxiliaryType) =>
        GetCloner(auxiliaryType, AuxiliaryShapeKey.CreateUnique());

    public static IAuxiliaryShapeCloner GetCloner(AuxiliaryShapeType auxiliaryType, AuxiliaryShapeKey newKey) =>
        auxiliaryType switch {
            AuxiliaryShapeType.Textbox or AuxiliaryShapeType.Rectangle => new RectangleAuxiliaryShapeCloner(newKey),
            AuxiliaryShapeType.Arrow => new ArrowAuxiliaryShapeCloner(newKey),
            AuxiliaryShapeType.Counter => new CounterAuxiliaryShapeCloner(newKey),
            _ => throw new NotSupportedException($"Unsupported auxiliary type: [{auxiliaryType}]")
        };

    public static bool IsSupported(AuxiliaryShapeType type) =>
        type is AuxiliaryShapeType.Textbox
             or AuxiliaryShapeType.Rectangle
             or AuxiliaryShapeType.Arrow
             or AuxiliaryShapeType.Counter;
}
