/*
 * Read-only snapshot of a data dimension's name, its position in the definition list, and an icon
 * chosen from the definition's origin.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Services
{
	public struct DataDimensionMetaData
	{
		public DataDimensionMetaData(int index, DataDimensionDefinition definition)
		{
			if (definition is null) { throw new ArgumentNullException(nameof(definition)); }
			Name = definition.Name;
			Index = index;
			Icon = DataDimensionMetaDataManager.GetIcon(definition);
		}

		public AbstractIcons Icon { get; }
		public int Index { get; }
		public string Name { get; }
	}
}
