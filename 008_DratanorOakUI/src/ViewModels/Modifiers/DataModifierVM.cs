/*
 * Presents a DataModifier's list of content segments as an editable collection and acts as that
 * collection's item factory. The constructor hands this instance to MultiPartCollectionVM, so the
 * collection calls back here for captions, editors and new items. Edits made in the view flow
 * through OnCollectionChangedFromView into ChangeModifier. UpdateFromModifier pushes the
 * modifier's current segments back into the collection. Captions for column and row references
 * take their names from the page object's latest pipeline result, read through IResultInspector. A
 * reference therefore shows as unknown until such a result carries a matching key.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class DataModifierVM : ModifierImmutableBaseVM<DataModifier>, IMultiPartItemUIFactory<IDataSegment>, IDisposable
    {
        /// <summary>
        /// Shared by every instance for the bold unknown-column and unknown-row caption parts. The
        /// static constructor freezes it, which makes the WPF brush immutable and usable from any
        /// thread.
        /// </summary>
        private static readonly System.Windows.Media.Brush s_errorTextBrush;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly DataModifier _modifier;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;

        static DataModifierVM()
        {
            DataModifierVM.s_errorTextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(197, 48, 48));
            DataModifierVM.s_errorTextBrush.Freeze();
        }

        public DataModifierVM(DataModifier modifier, PageObjectKey pageObjectKey, IProjectPipeline projectPipeline, IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(modifier)
        {
            _modifier = modifier;
            _pageObjectKey = pageObjectKey;
            _resultInspector = resultInspector;
            _commands = commands;
            _projectPipeline = projectPipeline;
            // Passing this as the factory makes the collection call CreateCaption,
            // CreateEditorFactory and CreateNewItem on this view model. New segments are appended
            // at the end of the list.
            CollectionVM = new MultiPartCollectionVM<IDataSegment, DataSegmentKey>(modifier.Segments, this)
            {
                SetValueInSourceCommand = new RelayCommand<ImmutableList<IDataSegment>>(new Action<ImmutableList<IDataSegment>>(OnCollectionChangedFromView)),
                AddPosition = InsertPosition.AtEnd,
                Header = "CONTENT SEGMENTS"
            };
            // The initializer only configures the collection; this call loads the modifier's
            // current segments into it.
            CollectionVM.UpdateValueFromSource(modifier.Segments);
        }

        public MultiPartCollectionVM<IDataSegment, DataSegmentKey> CollectionVM { get; }

        /// <summary>
        /// Builds caption runs by segment type. Static text is quoted in bold. Inherit segments,
        /// and references whose key is in Inherit mode, get the default caption. Column or row
        /// references show their resolved name: a Manual column reference whose key matches a
        /// column named Sales yields Data (Column Sales). Any other segment type throws
        /// NotSupportedException.
        /// </summary>
        System.Windows.Documents.Run[] IMultiPartItemUIFactory<IDataSegment>.CreateCaption(IDataSegment segment)
        {
            IDataSegment dataSegment = segment;
            StaticDataSegment staticDataSegment = dataSegment as StaticDataSegment;
            if (staticDataSegment != null)
                return new Run[3]
                {
                  new Run("Text \""),
                  new Run(staticDataSegment.Text) { FontWeight = FontWeights.Bold },
                  new Run("\"")
                };
            if (dataSegment is InheritDatSegment)
                return CreateDefaultCaption();
            ColumnReferenceDataSegment columnReferenceDataSegment = dataSegment as ColumnReferenceDataSegment;
            if (columnReferenceDataSegment != null)
            {
                if (columnReferenceDataSegment.ReferenceKey.Mode == SettingMode.Inherit)
                    return CreateDefaultCaption();
                // A null name means one of three things: the key is not in Manual mode, no data
                // result exists yet, or no column carries the key. Each shows as an unknown column
                // in the error brush.
                string columnName = this.FindColumnName(columnReferenceDataSegment.ReferenceKey);
                return columnName == null ? new Run[3]
                {
                  new Run("Data ("),
                  new Run("Unknown column") { FontWeight = FontWeights.Bold, Foreground = DataModifierVM.s_errorTextBrush },
                  new Run(")")
                } : new Run[4]
                {
                  new Run("Data ("),
                  new Run("Column ") { FontWeight = FontWeights.Bold },
                  new Run(columnName) { FontWeight = FontWeights.Bold },
                  new Run(")")
                };
            }
            RowReferenceDataSegment rowReferenceDataSegment = dataSegment as RowReferenceDataSegment;
            if (rowReferenceDataSegment == null)
                throw new NotSupportedException(string.Format("Could not generate content for the type: {0}", segment.GetType()));
            if (rowReferenceDataSegment.ReferenceKey.Mode == SettingMode.Inherit)
                return CreateDefaultCaption();
            // Resolved the same way as column names, but against the result's rows.
            string rowName = this.FindRowName(rowReferenceDataSegment.ReferenceKey);
            return rowName == null ? new Run[3]
            {
              new Run("Data ("),
              new Run("Unknown row") { FontWeight = FontWeights.Bold, Foreground = DataModifierVM.s_errorTextBrush },
              new Run(")")
            } : new Run[4]
            {
              new Run("Data ("),
              new Run("Row "){ FontWeight = FontWeights.Bold },
              new Run(rowName){ FontWeight = FontWeights.Bold},
              new Run(")")
            };
        }

        /// <summary>
        /// Used by inherit segments and by references whose key is in Inherit mode.
        /// </summary>
        private static Run[] CreateDefaultCaption()
        {
            return new Run[3]
            {
              new Run("Data ("),
              new Run("Default") { FontWeight = FontWeights.Bold },
              new Run(")")
            };
        }

        /// <summary>
        /// Returns a factory rather than an editor, so each call of the lambda builds a fresh
        /// DataSegmentEditVM for the segment, this modifier's key and the shared services.
        /// </summary>
        Func<IViewable> IMultiPartItemUIFactory<IDataSegment>.CreateEditorFactory(IDataSegment segment) => () => new DataSegmentEditVM(segment, this._pageObjectKey, this._modifier.ModifierCore.Key, this._projectPipeline, this._resultInspector, this._commands);

        /// <summary>
        /// Adds an inherit segment while the list holds none, and a static segment otherwise. An
        /// empty list therefore gets an inherit segment first, and a list that already has one gets
        /// a static segment. Each new segment receives a fresh unique key.
        /// </summary>
        IDataSegment IMultiPartItemUIFactory<IDataSegment>.CreateNewItem(ImmutableList<IDataSegment> currentCollection) => !currentCollection.Any<IDataSegment>(i => i is InheritDatSegment) ? InheritDataPartType.Instance.CreateSegment(DataSegmentKey.CreateUnique()) : StaticDataPartType.Instance.CreateSegment(DataSegmentKey.CreateUnique());

        /// <summary>
        /// Segments are shown without a value preview.
        /// </summary>
        IViewable IMultiPartItemUIFactory<IDataSegment>.CreateValuePreview(IDataSegment item) => null;

        void IDisposable.Dispose()
        {
        }

        private string FindColumnName(ModableValue<DataDimensionKey> columnKey) => this.FindColumnName(this._pageObjectKey, columnKey);

        /// <summary>
        /// Scans the columns of the last pipeline result and returns the name of the first one
        /// whose key equals the candidate's value. Returns null when the mode is not Manual or no
        /// result exists.
        /// </summary>
        private string FindColumnName(PageObjectKey pageObjectKey, ModableValue<DataDimensionKey> candidateKey)
        {
            if (candidateKey.Mode == SettingMode.Manual)
            {
                PipelineData lastData = this.GetLastData(pageObjectKey);
                if (lastData != null)
                {
                    foreach (DataDimensionDefinition column in lastData.Columns)
                    {
                        if (column.Key == candidateKey.Value)
                            return column.Name;
                    }
                }
            }
            return null;
        }

        private string FindRowName(ModableValue<DataDimensionKey> rowKey) => this.FindRowName(this._pageObjectKey, rowKey);

        /// <summary>
        /// Yields null when the inspector has no data result for the page object; both name lookups
        /// treat that as unresolved.
        /// </summary>
        private PipelineData GetLastData(PageObjectKey pageObjectKey) => this._resultInspector.FindPageObjectResult<IDataPageObjectResult>(pageObjectKey)?.Data;

        /// <summary>
        /// Receives the whole edited list from the view and replaces the modifier's segments with
        /// it.
        /// </summary>
        private void OnCollectionChangedFromView(ImmutableList<IDataSegment> collection)
        {
            this.ChangeModifier(x => x.WithSegments(collection));
        }

        /// <summary>
        /// Row counterpart of the column lookup, scanning Rows instead of Columns.
        /// </summary>
        public string FindRowName(PageObjectKey pageObjectKey, ModableValue<DataDimensionKey> candidateKey)
        {
            if (candidateKey.Mode == SettingMode.Manual)
            {
                PipelineData lastData = this.GetLastData(pageObjectKey);
                if (lastData != null)
                {
                    foreach (DataDimensionDefinition row in lastData.Rows)
                    {
                        if (row.Key == candidateKey.Value)
                            return row.Name;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes the collection from the new modifier's segments; the modifier result is not
        /// used here.
        /// </summary>
        protected override void UpdateFromModifier(DataModifier modifier, IModifierResult modifierResult) => this.CollectionVM.UpdateValueFromSource(modifier.Segments);
    }
}
