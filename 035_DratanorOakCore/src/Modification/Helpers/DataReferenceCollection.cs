/*
 * Resolves cell data keys to text content by reading the matching cell from the pipeline data.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public class DataReferenceCollection : ISyntaxExternalReferenceResolver<CellDataKey, ITextContent>
    {
        private readonly PipelineData _data;

        public DataReferenceCollection(PipelineData data)
        {
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public ITextContent ResolveReference(CellDataKey key) => _data.GetCell(key).Content;

        /// <summary>
        /// Reports every key as valid without looking it up.
        /// </summary>
        public bool ValidateReference(CellDataKey key) => true;
    }
}
