/*
 * Derives display data for data dimensions: static helpers map a definition's origin to a category
 * label or an icon, and each instance keeps a key-to-metadata lookup. UpdateItems rebuilds the
 * lookup in full from an ordered list, and GetMetaData reads from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using static Dratanor.Data.Infrastructure.DataDefinitionOrigin;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Services
{
	public sealed class DataDimensionMetaDataManager
	{
		private readonly Dictionary<DataDimensionKey, DataDimensionMetaData> _metaData = new Dictionary<DataDimensionKey, DataDimensionMetaData>();

		internal static string GetCategory(DataDimensionDefinition definition)
		{
			if (definition is null) { throw new ArgumentNullException(nameof(definition)); }
			// Origins not listed fall to "Other", matching the Unassigned icon below.
			switch (definition.Origin)
			{
				case DataDefinitionOrigin.Data: return "Custom data";
				case Supplied:
				case InputValueSet:
				case InputValueSetAsIs: return "Source data";
				default: return "Other";
			}
		}

		internal static AbstractIcons GetIcon(DataDimensionDefinition definition)
		{
			if (definition is null) { throw new ArgumentNullException(nameof(definition)); }
			switch (definition.Origin)
			{
				case DataDefinitionOrigin.Data: return AbstractIcons.Input;
				case Supplied: return AbstractIcons.Supplied;
				case InputValueSet: return AbstractIcons.Set;
				case InputValueSetAsIs: return AbstractIcons.SetAsIs;
				default: return AbstractIcons.Unassigned;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for any key absent from the last list given to UpdateItems.
		/// </summary>
		public DataDimensionMetaData GetMetaData(DataDimensionKey key) =>
			_metaData[key];

		internal static string GetName(int index, DataDimensionDefinition definition)
		{
			if (definition is null) { throw new ArgumentNullException(nameof(definition)); }
			return definition.Name;
		}

		public void UpdateItems(ImmutableList<DataDimensionDefinition> definitions)
		{
			if (definitions is null) { throw new ArgumentNullException(nameof(definitions)); }
			// Clearing first drops dimensions removed since the previous call; each Index is the
			// list position, and a duplicate key keeps the later entry.
			_metaData.Clear();
			for (int i = 0; i < definitions.Count; i++)
			{
				_metaData[definitions[i].Key] = new DataDimensionMetaData(i, definitions[i]);
			}
		}
	}
}
