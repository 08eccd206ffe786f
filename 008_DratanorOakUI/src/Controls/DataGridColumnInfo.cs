/*
 * Describes one data-grid column as an immutable value that pairs a data dimension key with its
 * header text, grid dimension type and structure visibility, with a copy method for changing only
 * the visibility.
 */
using Dratanor.Oak.UI.Controls.DataGridEditor;
using System;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Data.Infrastructure;
using JetBrains.Annotations;

namespace Dratanor.Oak.UI.Controls
{
    public struct DataGridColumnInfo
    {
        public DataGridColumnInfo(
            DataDimensionKey key,
            [NotNull] string header,
            DataGridDimensionType dimensionType,
            DataDimensionStructureVisibility visibility)
        {
            // A null header is rejected here, so every instance built through this constructor
            // carries a non-null Header.
            this.Header = header ?? throw new ArgumentNullException(nameof(header));
            this.DimensionType = dimensionType;
            this.Key = key;
            this.Visibility = visibility;
        }

        public DataGridDimensionType DimensionType { get; }

        [NotNull]
        public string Header { get; }

        public DataDimensionKey Key { get; }

        public DataDimensionStructureVisibility Visibility { get; }

        /// <summary>
        /// Builds a new value that keeps the key, header and dimension type and swaps only the
        /// visibility; the current instance stays unchanged.
        /// </summary>
        public DataGridColumnInfo WithVisibility(DataDimensionStructureVisibility visibility)
        {
            return new DataGridColumnInfo(this.Key, this.Header, this.DimensionType, visibility);
        }
    }
}
