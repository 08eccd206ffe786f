/*
 * Gives a fixed piece of text content as a data pointer, unless resolution asks for a specific row
 * or column.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class DataPartPointer : IDataPointer
    {
        public DataPartPointer(ITextContent value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public ITextContent Value { get; }

        public Maybe<ITextContent> GetData(ISyntaxAmbientContext ambientContext) =>
            new Maybe<ITextContent>(Value);

        public Maybe<IDataPointer> Resolve(
            ISyntaxNodePath path, 
            DataPointerConstraint constraint)
        {
            // When the constraint names a column key or a row key, resolution is handed to
            // InheritDataPointer.Instance. With neither key set, this pointer answers for itself.
            if (constraint.ColumnKey != null ||
                constraint.RowKey != null)
            {
                return InheritDataPointer.Instance.Resolve(path, constraint);
            }

            return this;
        }
    }
}
