using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// One row as the data grid shows it: its data key and header, where its data comes from,
    /// whether it is shown, and what the user may change of it.
    /// </summary>
    public struct DataGridRowInfo
    {
        public DataGridRowInfo(
            DataDimensionKey key,
            string header,
            DataGridDimensionType dimensionType,
            DataDimensionStructureVisibility visibility,
            bool isSelectable,
            bool canEditContent,
            bool canEditVisibility,
            bool canEditSize)
        {
            Key = key;
            Header = header ?? throw new ArgumentNullException(nameof(header));
            DimensionType = dimensionType;
            Visibility = visibility;
            IsSelectable = isSelectable;
            CanEditContent = canEditContent;
            CanEditVisibility = canEditVisibility;
            CanEditSize = canEditSize;
        }

        public bool CanEditContent { get; }

        public bool CanEditSize { get; }

        public bool CanEditVisibility { get; }

        public DataGridDimensionType DimensionType { get; }

        public string Header { get; }

        public bool IsSelectable { get; }

        public DataDimensionKey Key { get; }

        public DataDimensionStructureVisibility Visibility { get; }

        public DataGridRowInfo WithVisibility(DataDimensionStructureVisibility visibility)
        {
            return new DataGridRowInfo(Key, Header, DimensionType, visibility, IsSelectable, CanEditContent, CanEditVisibility, CanEditSize);
        }
    }
}
