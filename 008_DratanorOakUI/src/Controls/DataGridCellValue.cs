using System.ComponentModel;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// One cell of a data grid as its display and editing elements bind it (the data context of a
    /// <see cref="DataGridCell"/> and of the external cell editor): its value and kind, read from and
    /// written to the grid's data source under the cell's key.
    /// </summary>
    public sealed class DataGridCellValue : INotifyPropertyChanged
    {
        private readonly IDataGridDataSource _dataSource;

        public DataGridCellValue(DataGridCellInfo info, IDataGridDataSource dataSource)
        {
            Info = info;
            _dataSource = dataSource;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataGridCellType CellType => _dataSource.GetCellType(Info.CellKey);

        public DataGridCellInfo Info { get; }

        /// <summary>
        /// Content that is not Text (an older text model) is shown as its plain text.
        /// </summary>
        public Text Value
        {
            get
            {
                var content = _dataSource.GetCellContent(Info.CellKey);
                return content as Text ?? (content is null ? Text.Empty : Text.FromString(content.ToPlainText()));
            }
            set => _dataSource.SetCellContent(Info.CellKey, value ?? Text.Empty);
        }

        /// <summary>
        /// Tells the bound elements to read the cell again when the change covers its key.
        /// </summary>
        internal void OnContentChanged(DataGridDataSourceContentEventArgs args)
        {
            var changed = args.Method switch
            {
                DataGridContentChangeMethod.Single => args.ChangedKey == Info.CellKey,
                DataGridContentChangeMethod.Multiple => args.ChangedKeys.Contains(Info.CellKey),
                _ => true
            };

            if (changed)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CellType)));
            }
        }
    }
}
