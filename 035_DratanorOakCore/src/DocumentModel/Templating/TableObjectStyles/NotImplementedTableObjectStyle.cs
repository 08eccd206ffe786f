/*
 * Implements ITableObjectStyle with both members throwing NotImplementedException. Any caller that
 * applies this style or asks it for sample data gets that exception, and the only constructor
 * takes no arguments and does nothing.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.DocumentModel.Templating.TableObjectStyles
{
	public class NotImplementedTableObjectStyle:ITableObjectStyle
	{
		public TableObject ApplyStyle(TableObject tableObject, IReadableData data)
		{
			throw new NotImplementedException();
		}

		public IDataService CreateData(Int32 columns, Int32 rows)
		{
			throw new NotImplementedException();
		}

		public NotImplementedTableObjectStyle()
		{

		}
	}
}
