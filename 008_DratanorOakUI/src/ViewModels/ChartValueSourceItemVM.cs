/*
 * Row model for one chart series in a series list. It holds a fixed ValueSourceItem and shows
 * preview values (name, color, data dimension) that its owner supplies through SetAutomaticColor,
 * UpdateName and SetDataDimensionDefinition. Changing SelectedDataKey or ValueAxisKey runs
 * ItemChangedCommand with this row, and RemoveCommand runs ItemRemovedCommand with the series key;
 * the owner assigns both commands. OpenSettingsCommand together with CommandParameter opens a
 * ChartValueSourceItemEditVM for the series.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Commands;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class ChartValueSourceItemVM : ViewModelBase
    {
        /// <summary>
        /// Never replaced; SelectedDataKey and ValueAxisKey can drift from it, and the owner reads
        /// those back when ItemChangedCommand runs.
        /// </summary>
        private readonly ValueSourceItem _item;

        private Color _automaticColor;

        private string _automaticName;

        private DocumentUtilityHub _documentUtility;

        private Color _manualColor;

        private PageObjectKey _pageObjectKey;

        private DataDimensionKey _selectedKey;

        private IUIManager _uiManager;

        private ValueAxisKey _valueAxisKey;

        public object CommandParameter { get; }

        public bool HasData { get; private set; }

        public ICommand ItemChangedCommand { get; set; }

        public ValueSourceItem Item => _item;

        public ICommand ItemRemovedCommand { get; set; }

        public ValueSourceItemKey Key { get; }

        public ModableValue<string> Name => _item.SeriesName;

        public ICommand OpenSettingsCommand { get; }

        public ImmutableList<DataDimensionDefinition> Options { get; private set; }

        /// <summary>
        /// An automatic color key shows the color from SetAutomaticColor; any other key shows the
        /// constructor's manual color, which is transparent unless the key is a SingleColorKey.
        /// </summary>
        public Color PreviewColor
        {
            get
            {
                if (_item.ColorKey is AutomaticColorKey)
                {
                    return _automaticColor;
                }
                return _manualColor;
            }
        }

        public string PreviewDataDimension { get; private set; }

        /// <summary>
        /// Dynamic mode shows the name from UpdateName, which is null until that call; Manual mode
        /// shows the stored series name.
        /// </summary>
        public string PreviewName
        {
            get
            {
                if (Name.Mode != SettingMode.Dynamic)
                {
                    return _item.SeriesName.Value;
                }
                return _automaticName;
            }
        }

        public ICommand RemoveCommand { get; }

        public DataDimensionKey SelectedDataKey
        {
            get
            {
                return _selectedKey;
            }
            set
            {
                // Fires only when the value really changes, so setting the same key again runs no
                // command.
                if (SetAndNotifyPropertyChanged(ref _selectedKey, value, "SelectedDataKey"))
                {
                    ItemChangedCommand?.Execute(this);
                }
            }
        }

        public ValueAxisKey ValueAxisKey
        {
            get
            {
                return _valueAxisKey;
            }
            set
            {
                if (SetAndNotifyPropertyChanged(ref _valueAxisKey, value, "ValueAxisKey"))
                {
                    ItemChangedCommand?.Execute(this);
                }
            }
        }


        public ChartValueSourceItemVM(ValueSourceItem item, DataDimensionDefinition dataDimension, ImmutableList<DataDimensionDefinition> dataDimensions,
            PageObjectKey pageObjectKey, DocumentUtilityHub documentUtility, IUIManager uiManager)
        {
            _item = item ?? throw new ArgumentNullException("item");
            _pageObjectKey = pageObjectKey;
            _documentUtility = documentUtility ?? throw new ArgumentNullException("documentUtility");
            _uiManager = uiManager ?? throw new ArgumentNullException("uiManager");
            Key = item.Key;
            // ItemChangedCommand is still null here, so these initial assignments run no command.
            SelectedDataKey = item.DataKey;
            ValueAxisKey = item.ValueAxisKey;
            SetDataDimensionDefinition(dataDimension, dataDimensions);
            RemoveCommand = new RelayCommand(delegate
            {
                ItemRemovedCommand?.Execute(Key);
            });
            if (item.ColorKey is SingleColorKey singleColorKey)
            {
                _manualColor = singleColorKey.Color;
            }
            else
            {
                _manualColor = Colors.Transparent;
            }
            // The shared command receives CommandParameter, whose factory builds the edit view
            // model on demand.
            OpenSettingsCommand = Dratanor.Oak.UI.Commands.NavigationCommands.ShowViewableFromFactory;
            // The identifier combines a fixed prefix with the series key, so each series gets its
            // own.
            CommandParameter = new UIOperationContentCreator(CreateVM, "EditChartSeries-" + _item.Key);
        }

        /// <summary>
        /// Builds a new editor each time, starting from the item this row was created with.
        /// </summary>
        private IViewable CreateVM()
        {
            return new ChartValueSourceItemEditVM(_item, _pageObjectKey, _documentUtility, _uiManager);
        }

        public void SetAutomaticColor(Color automaticColor)
        {
            _automaticColor = automaticColor;
            OnPropertyChanged("PreviewColor");
        }

        /// <summary>
        /// A null definition sets HasData to false and clears the preview text; the options list is
        /// replaced either way.
        /// </summary>
        public void SetDataDimensionDefinition(DataDimensionDefinition dataDefinition, ImmutableList<DataDimensionDefinition> dataDimensions)
        {
            HasData = dataDefinition != null;
            PreviewDataDimension = ((dataDefinition != null) ? dataDefinition.Name : "");
            Options = dataDimensions;
            OnPropertyChanged("HasData");
            OnPropertyChanged("PreviewDataDimension");
            OnPropertyChanged("Options");
        }

        public void UpdateName(string name)
        {
            _automaticName = name;
            OnPropertyChanged("PreviewName");
        }
    }
}
