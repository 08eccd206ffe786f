// Part of the Office interop stand-in: stands in for the parameterised properties of the interop assemblies
// (Range.Range[Cell1, Cell2], Range.Characters[Start, Length], TextRange2.Paragraphs[Start, Length] ...), which C#
// reads with an indexer but cannot declare: such a property returns this, and its indexer takes the parameters.

namespace Microsoft.Office.Core
{
    public interface ParameterizedProperty<in TIndex1, in TIndex2, out TResult>
    {
        TResult this[TIndex1 Index1, TIndex2 Index2 = default] { get; }
    }
}
