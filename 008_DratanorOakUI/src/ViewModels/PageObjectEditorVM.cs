/*
 * Hosts a page object editor and links it to the document's command and pipeline flow. An edit
 * arrives through the editor's SetValueCommand and becomes a ChangePageObjectCommand, which the UI
 * manager's stateful command container executes. The resulting pipeline change comes back through
 * the observer to Editor.UpdateValue. The view model also offers delete and copy commands, a
 * trigger for removal or deselection, and metadata mirrored from the editor when the editor
 * supplies its own. Dispose releases the observer, the metadata subscription and a disposable
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class PageObjectEditorVM : ViewModelBase, IViewableWithMetaData, IContentCommandProvider, IEnvironmentTriggerProvider,
        IRoutedCommandRoot, IDisposable
    {
        private readonly ImmutableArray<RoutedCommandHandler> _commandHandlers;
        private readonly DocumentUtilityHub _documentUtilityHub;
        private readonly PageObjectObserver _observer;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IEventSubscriptionToken _subscriptionToken;
        private readonly EventListener _listener = new EventListener();
        private readonly IUIManager _uiManager;
        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
        private IPageObject _pageObject;

        public PageObjectEditorVM(IUIManager uiManager, DocumentUtilityHub documentUtilityHub,
            IPropertyEditVM<IPageObjectResult, IPageObject> editor, IPageObject pageObject,
            ImmutableArray<RoutedCommandHandler> commandHandlers)
        {
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            _documentUtilityHub = documentUtilityHub ??
                                  throw new ArgumentNullException(nameof(documentUtilityHub));
            _pageObject = pageObject;
            _observer =
                new PageObjectObserver(_documentUtilityHub.Session.Pipeline, pageObject.Key,
                    OnPageObjectChanged);

            // Combines a removal trigger on the session pipeline with a deselection trigger on the
            // selection pipeline, both keyed to this page object.
            EnvironmentTrigger = new CompositeEnvironmentTrigger(
                new PageObjectRemovedEnvironmentTrigger(_documentUtilityHub.Session.Pipeline,
                    pageObject.Key),
                new PageObjectDeselectedEnvironmentTrigger(pageObject.Key,
                    _uiManager.SelectionPipeline));

            Editor = editor ?? throw new ArgumentNullException(nameof(editor));

            // Closes the edit loop. The editor's changes go to SetPageObject instead of being
            // applied directly, so they pass through the command container.
            editor.SetValueCommand = new RelayCommand<IPageObject>(SetPageObject);

            _pageObjectKey = pageObject.Key;
            _commandHandlers = commandHandlers;
            // Built once from the initial page object, so whether Copy is offered does not change
            // if later results hold an object of another type.
            ContentCommands = GenerateContentCommands(pageObject).ToImmutableArray();
            var withMetaData = editor as IViewableWithMetaData;
            if (withMetaData != null)
            {
                MetaData = withMetaData.MetaData;
                // Weak subscription through _listener. Each change copies the editor's metadata
                // and re-raises MetaDataChanged from this view model.
                _subscriptionToken =
                    _listener.SubscribeWeak<IViewableWithMetaData, EventArgs>(withMetaData.MetaDataChanged, (x, a) =>
                    {
                        MetaData = x.MetaData;
                        _metaDataChanged.Raise(this, EventArgs.Empty);
                    });
            }
            else
                MetaData = new ManualMetaData(_pageObject.Name, _pageObject.Icon);

            // Called last, after Editor is assigned, because OnPageObjectChanged forwards to
            // Editor. It runs the observer's callback with the pipeline's last result.
            _observer.CallbackWithLastResult();
        }

        IEnumerable<RoutedCommandHandler> IRoutedCommandRoot.CommandHandlers => _commandHandlers;

        public ImmutableArray<UICommandVM> ContentCommands { get; }

        public IPropertyEditVM<IPageObjectResult, IPageObject> Editor { get; }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        public IUIMetaData MetaData { get; private set; }

        public WpfObservableCollection<FloatingEditorWarningVM> Warnings { get; }

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        private void CopyPageObject()
        {
            // Uses the key of the latest page object, while DeletePageObject uses the key captured
            // at construction.
            var copyPageObjectCommand = new CopyPageObjectCommand(_pageObject.Key);
            var commandHandler =
                _uiManager.StatefulCommandHandlerContainer.Bake(copyPageObjectCommand);
            commandHandler.Execute();
        }

        private void DeletePageObject()
        {
            var command = new DeletePageObjectCommand(_pageObjectKey);
            var commandHandler =
                _uiManager.StatefulCommandHandlerContainer.Bake(command);
            commandHandler.Execute();
        }

        private IEnumerable<UICommandVM> GenerateContentCommands(IPageObject pageObject)
        {
            yield return new UICommandVM(new RelayCommand(DeletePageObject), new Name("Delete rule"),
                new Icon(AbstractIcons.Delete))
            {
                Tooltip = "Delete Pageobject"
            };

            // Copy is offered only for data-driven page objects. Delete is always offered.
            if (pageObject is IDataDrivenPageObject)
                yield return new UICommandVM(new RelayCommand(CopyPageObject),
                    new Name("Copy rule"),
                    new Icon(AbstractIcons.Copy))
                {
                    Tooltip = "Copy Pageobject"
                };
        }

        private void OnPageObjectChanged(Maybe<IPageObjectResult> result)
        {
            // An empty result is ignored, so the editor keeps showing the last known object.
            if (!result.HasValue)
                return;

            _pageObject = result.Value.PageObject;
            Editor.UpdateValue(result.Value);
        }

        private void SetPageObject(IPageObject pageObject)
        {
            // Goes through the command container instead of setting _pageObject. The cached object
            // and the editor change only when the pipeline reports the result back.
            var newCommand = new ChangePageObjectCommand(pageObject);
            var commandHandler =
                _uiManager.StatefulCommandHandlerContainer.Bake(newCommand);
            commandHandler.Execute();
        }

        public void Dispose()
        {
            (Editor as IDisposable)?.Dispose();
            _observer.Dispose();
            // Null when the editor supplied no metadata.
            _subscriptionToken?.Dispose();
        }
    }
}
