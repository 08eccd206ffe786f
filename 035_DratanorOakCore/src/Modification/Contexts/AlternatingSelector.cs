/*
 * Accepts table cells in a repeating pattern, picking rows, columns or diagonals from the nearest
 * cell annotation on the path.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AlternatingSelector : ISyntaxNodeSelector
    {
        private readonly int _cycle;
        private readonly AlternationMode _mode;
        private readonly int _offset;

        /// <summary>
        /// The cycle must be at least 2, and the offset must be between 0 and cycle minus 1, so
        /// every cycle has exactly one matching slot.
        /// </summary>
        public AlternatingSelector(AlternationMode mode, int offset = 0, int cycle = 2)
        {
            if (cycle < 2)
                throw new ArgumentOutOfRangeException(nameof(cycle), "Must be 2 or higher");
            if (offset < 0)
                throw new ArgumentOutOfRangeException(nameof(offset), "Cannot be lower than 0");
            if (offset >= cycle)
                throw new ArgumentOutOfRangeException(nameof(offset), "Cannot be higher that cycle");

            _mode = mode;
            _offset = offset;
            _cycle = cycle;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Looks up the path for the closest cell annotation; paths with no cell annotation are
            // never accepted.
            Maybe<CellSyntaxAnnotation> maybeAnnotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
            if (!maybeAnnotation.HasValue)
                return false;

            CellSyntaxAnnotation annotation = maybeAnnotation.Value;

            switch (_mode)
            {
                case AlternationMode.Rows:
                    // With cycle 2 and offset 1, row 3 gives 3 % 2 = 1 and is accepted, while row
                    // 4 gives 0 and is rejected.
                    return annotation.RowIndex % _cycle == _offset;
                case AlternationMode.Cols:
                    return annotation.ColumnIndex % _cycle == _offset;
                case AlternationMode.Cells:
                    // Adding column and row indices gives diagonal bands; with cycle 3 and offset
                    // 0, column 2 and row 1 give 3 % 3 = 0, which is accepted.
                    return (annotation.ColumnIndex + annotation.RowIndex) % _cycle == _offset;
                default:
                    throw new InvalidOperationException($"{nameof(_mode)} is not supported.");
            }
        }

    }
}
