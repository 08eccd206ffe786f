/*
 * Annotates a table object node with the structure dimension results that make up its columns and
 * its rows, plus its producer; it has no filter domain and IsFilled is always false.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class TableObjectSyntaxAnnotation : ISyntaxNodeAnnotation
	{
		public TableObjectSyntaxAnnotation(ImmutableList<StructureDimensionResult> columns, ImmutableList<StructureDimensionResult> rows, ISyntaxNodeProducer producer)
		{
			// All three arguments are required; a null for any throws ArgumentNullException.
			Columns = columns ?? throw new ArgumentNullException(nameof(columns));
			Rows = rows ?? throw new ArgumentNullException(nameof(rows));
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		}

		public ImmutableList<StructureDimensionResult> Columns { get; }
		public FilterDomain Domain => FilterDomain.None;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
		public ImmutableList<StructureDimensionResult> Rows { get; }
	}
}
