/*
 * Maps cell indices to formula strings. Create stores each preset's formula once and points every
 * cell that preset lists at it, and GetFormulaForCell follows that pointer. Cells that no preset
 * lists resolve to null.
 */
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure.DataLayers;

public sealed class FormulaMap
{
    private readonly ImmutableArray<string> _formulas;
    private readonly int[] _pointers;

    public static FormulaMap Create(ImmutableArray<Preset<string>> source, int cellCount)
    {
        var formulaBuilder = ImmutableArray.CreateBuilder<string>(source.Length + 1);
        // Slot 0 holds null so that the zero-filled pointers mean "no formula". With two presets,
        // their formulas go to slots 1 and 2, and a cell listed by both keeps 2.
        formulaBuilder.Add(null!);
        var pointers = new int[cellCount];

        foreach (var presetFormula in source)
        {
            var formulaPointer = formulaBuilder.Count;
            formulaBuilder.Add(presetFormula.Definition);

            foreach (var cellIndex in presetFormula.Indices)
            {
                pointers[cellIndex] = formulaPointer;
            }
        }

        return new FormulaMap(formulaBuilder.MoveToImmutable(), pointers);
    }

    private FormulaMap(ImmutableArray<string> formulas, int[] pointers)
    {
        _formulas = formulas;
        _pointers = pointers;
    }

    public string? GetFormulaForCell(uint cellIndex)
    {
        if (cellIndex >= _pointers.Length || _formulas.IsEmpty)
        {
            return default;
        }

        var formulaPointer = _pointers[cellIndex];

        return formulaPointer == 0 ? null : _formulas[formulaPointer];
    }
}
