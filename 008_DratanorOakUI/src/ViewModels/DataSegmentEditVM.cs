using System;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Edits one segment of a data modifier: the kind of the segment (text, inherited data, a column
    /// or a row) and, for a text or column segment, its content. A changed segment, or a new one of
    /// another kind under the same key, is applied to the modifier through
    /// <see cref="ChangeDataSegmentCommand"/>.
    /// </summary>
    /// <remarks>
    /// The segment editor does not follow the project itself (the project pipeline is not kept): the
    /// data modifier's editor builds a new one for each segment it shows.
    /// </remarks>
    public sealed class DataSegmentEditVM : ViewModelBase, IViewable, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly ModifierKey _modifierKey;

        public DataSegmentEditVM(IDataSegment segment, PageObjectKey pageObjectKey, ModifierKey modifierKey,
            IProjectPipeline projectPipeline, IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
        {
            if (segment == null) throw new ArgumentNullException(nameof(segment));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _modifierKey = modifierKey;

            TypeSelector = new DataPartTypeSelectorVM
            {
                SetValueCommand = new RelayCommand<IDataPartType>(type => ApplySegment(type.CreateSegment(segment.Key)))
            };
            TypeSelector.UpdateFromSource(segment);

            Content = segment switch
            {
                StaticDataSegment staticSegment => new StaticDataSegmentEditVM(staticSegment),
                ColumnReferenceDataSegment columnSegment => new ColumnReferenceDataSegmentEditVM(columnSegment, pageObjectKey, resultInspector),
                _ => null
            };
            if (Content != null)
                Content.SetValueInSourceCommand = new RelayCommand<IDataSegment>(ApplySegment);
        }

        /// <summary>
        /// The content editor of the segment's kind; null for the kinds that have no content of
        /// their own to edit (inherited data, a row).
        /// </summary>
        public IDataSegmentContentEditVM Content { get; }

        public DataPartTypeSelectorVM TypeSelector { get; }

        public void Dispose()
        {
            (Content as IDisposable)?.Dispose();
        }

        private void ApplySegment(IDataSegment segment)
        {
            _commands.Bake(new ChangeDataSegmentCommand(segment, _modifierKey)).TryExecute();
        }
    }
}
