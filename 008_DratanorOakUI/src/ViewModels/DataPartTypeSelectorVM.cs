/*
 * Holds the data part types offered to the user and the one currently selected. A choice made in
 * the view is stored and forwarded through SetValueCommand. UpdateFromSource maps an existing
 * segment back to its type and only raises property change, so source updates do not re-run the
 * command.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class DataPartTypeSelectorVM : ViewModelBase
    {
        private IDataPartType _selectedType;

        public DataPartTypeSelectorVM()
        {
            // This order is the order the entries are listed in, with the separator between the
            // text entry and the data-based types.
            AvailableTypes = new List<IDataPartType>
            {
                StaticDataPartType.Instance,
                SeparatorDataPartType.Instance,
                InheritDataPartType.Instance,
                ColumnReferenceDataPartType.Instance,
                RowReferenceDataPartType.Instance
            };
        }

        public List<IDataPartType> AvailableTypes { get; }

        public IDataPartType SelectedType
        {
            get => _selectedType;
            set => UpdateFromView(value);
        }

        public RelayCommand<IDataPartType> SetValueCommand { get; set; }

        private static IDataPartType Map(IDataSegment segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException(nameof(segment));
            }

            // Each known segment class maps to its shared instance. Any other class throws,
            // including anything the separator could stand for, since the separator creates no
            // segment.
            switch (segment)
            {
                case StaticDataSegment: return StaticDataPartType.Instance;

                case InheritDatSegment: return InheritDataPartType.Instance;

                case ColumnReferenceDataSegment: return ColumnReferenceDataPartType.Instance;
                case RowReferenceDataSegment: return RowReferenceDataPartType.Instance;

                default:
                    throw new NotSupportedException($"Unsupported type: {segment.GetType()}");
            }
        }

        private void UpdateFromView(IDataPartType value)
        {
            // Null and the separator entry are ignored. Picking the separator therefore keeps the
            // previous selection and fires no command.
            if (value == null || value.IsSeparator)
            {
                return;
            }

            SetAndNotifyPropertyChanged(ref _selectedType, value);
            SetValueCommand?.Execute(_selectedType);
        }

        internal void UpdateFromSource(IDataSegment segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException(nameof(segment));
            }

            var selectedType = Map(segment);

            SetAndNotifyPropertyChanged(ref _selectedType, selectedType);
        }
    }
}
