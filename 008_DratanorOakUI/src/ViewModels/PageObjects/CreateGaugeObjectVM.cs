/*
 * Backs the gauge selection dialog: it builds gauge categories from a gauge definition and, when a
 * gauge is picked, passes it on and asks to be closed. The picked definition goes first to
 * GaugeSelectedCommand, which the owner sets after construction, then RequestClose is raised.
 * UpdateStyleFromDefinition rebuilds the categories from a new definition, and the property setter
 * raises change notification so bound views refresh.
 */
using System;
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.Services;
using static Dratanor.Oak.UI.Services.GaugeRepository;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    public class CreateGaugeObjectVM : ViewModelBase, IViewableWithMetaData, ICloseRequester
    {
        private ImmutableArray<GaugeCategory> _gaugeCategories;
        private EventSource<IViewableWithMetaData, EventArgs>? _metaDataChanged;
        private EventSource<ICloseRequester, EventArgs>? _requestClose;

        public CreateGaugeObjectVM(IThumbnailGenerator thumbnailGenerator, IGaugeDefinition definition,
            IPowerPointThemeColorCollection themeColors)
        {
            this.ThumbnailGenerator = thumbnailGenerator ??
                                      throw new ArgumentNullException(nameof(thumbnailGenerator));
            this.ThemeColors = themeColors ?? throw new ArgumentNullException(nameof(themeColors));

            this.MetaData = new ManualMetaData("Select gauge", AbstractIcons.None);

            CreateGaugeObject = new RelayCommand<IGaugeDefinition>(this.ExecuteCommand);

            // The field is assigned directly rather than through the property, so no change
            // notification is raised during construction.
            _gaugeCategories = GaugeRepository.CreateDefinitions(definition);
        }

        public ICommand CreateGaugeObject { get; }

        public ImmutableArray<GaugeCategory> GaugeCategories
        {
            get => _gaugeCategories;
            private set => this.SetAndNotifyPropertyChanged(ref _gaugeCategories, value);
        }

        public ICommand? GaugeSelectedCommand { get; set; }

        public IUIMetaData MetaData { get; }

        public IPowerPointThemeColorCollection ThemeColors { get; }

        public IThumbnailGenerator ThumbnailGenerator { get; }

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        /// <summary>
        /// The selection is forwarded before the close request, so the handler runs while the
        /// dialog is still open; if GaugeSelectedCommand is null, RequestClose is still raised.
        /// </summary>
        private void ExecuteCommand(IGaugeDefinition definition)
        {
            this.GaugeSelectedCommand?.Execute(definition);
            _requestClose.Raise(this, EventArgs.Empty);
        }

        public void UpdateStyleFromDefinition(IGaugeDefinition definition)
        {
            this.GaugeCategories = GaugeRepository.CreateDefinitions(definition);
        }
    }
}
