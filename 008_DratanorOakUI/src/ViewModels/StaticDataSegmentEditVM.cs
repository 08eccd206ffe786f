/*
 * Edits a static data segment's text by copying its text and key, and on each accepted text change
 * it builds a new segment with the same key and passes it to the assigned command instead of
 * altering the original.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    using System;

    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Modification.Modifiers;

    public sealed class StaticDataSegmentEditVM : ViewModelBase, IDataSegmentContentEditVM
    {
        /// <summary>
        /// Every replacement segment reuses this key.
        /// </summary>
        private readonly DataSegmentKey _key;

        /// <summary>
        /// Set from outside after construction. While it is null, text edits update only this view
        /// model.
        /// </summary>
        private RelayCommand<IDataSegment> _setValueInSourceCommand;
        private string _text;

        public StaticDataSegmentEditVM(StaticDataSegment segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException(nameof(segment));
            }

            _text = segment.Text;
            _key = segment.Key;
        }

        public RelayCommand<IDataSegment> SetValueInSourceCommand
        {
            get { return _setValueInSourceCommand; }
            set { _setValueInSourceCommand = value; }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // A segment is built and sent only when the setter reports a change.
                if (SetAndNotifyPropertyChanged(ref _text, value, nameof(Text)))
                {
                    StaticDataSegment segment = CreateNewSegment(value);
                    SetValueInSourceCommand?.Execute(segment);
                }
            }
        }

        private StaticDataSegment CreateNewSegment(string text) => new StaticDataSegment(_key, text);
    }
}
