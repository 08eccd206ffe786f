/*
 * Resolves cell keys against pipeline data by returning the content of the matching cell.
 * ValidateReference returns true for every key without looking at the data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class DataReferenceCollection : ISyntaxExternalReferenceResolver<CellDataKey, Text>
{
    readonly PipelineData _data;

    public DataReferenceCollection(PipelineData data)
        => _data = data ?? throw new ArgumentNullException(nameof(data));

    public Text ResolveReference(CellDataKey key)
        => _data.GetCell(key).Content;

    public bool ValidateReference(CellDataKey key)
        => true;
}
