/*
 * View model for one modifier link in a list of a page object's modifiers; instances are pooled
 * and reused. Attach fills the name, icon, style state and selection from a modifier, and Detach
 * resets them so a reused instance shows nothing stale. Hovering pushes a highlight for the
 * attached modifier on the current page object into the UI's highlight pipeline, and leaving
 * pushes an empty highlight. Warnings are set from inside the assembly through SetHasWarnings.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Selections;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.SelectionSystem;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels
{
    public class ModifierNavigationLinkVM : ViewModelBase, ISelectable, IPooledContainer<IModifier>
    {
        private readonly IHighlightPipeline _highlightManager;
        private readonly ISelectionService _selectionService;
        private readonly IUIManager _uiManager;
        private bool _hasWarnings;
        private AbstractIcons _icon;
        private IModifier _modifier;
        private string _name;
        private IModifiablePageObject _pageObject;
        private ISelection _selectionDefinition;
        private AntStyleState _styleState;
        public AbstractIcons WarningIcon { get; } = AbstractIcons.Warning_icon_05;

        public ModifierNavigationLinkVM(ISimpleSelectionManager selectionService,
            IUIManager uiManager,
            DocumentUtilityHub documentUtilityHub,
            IPageObject pageObject
        )
        {
            // Clicking the link runs the shared command that opens the modifier's settings.
            OnButtonClicked = NavigationCommands.EditModifierSettings;

            _selectionService = selectionService ?? throw new ArgumentNullException(nameof(selectionService));
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            // A null page object survives the cast and then raises ArgumentNullException; a
            // non-null object that is not modifiable fails the cast.
            _pageObject = (IModifiablePageObject)pageObject ?? throw new ArgumentNullException(nameof(pageObject));

            _highlightManager = uiManager.HighlightPipeline;

            ContextMenu = new ExtendedContextMenu();
            // Reads Modifier when the command runs, so a modifier must be attached by then; the
            // key pair identifies the modifier on this page object.
            MouseEnterCommand = new RelayCommand(() =>
                                                 {
                                                     _highlightManager.Push(PageHighlight.Highlight(new ModifierHighlight(Modifier.ModifierCore.Key,
                                                                                                                          _pageObject.Key)));
                                                 });

            // Pushing the empty highlight clears what the mouse-enter command showed.
            MouseLeaveCommand = new RelayCommand(() =>
                                                 {
                                                     _highlightManager.Push(PageHighlight.Empty);
                                                 });
        }
        
        public ICommand ContextMenuOpenCommand { get; }

        public ContextMenu ContextMenu { get; }

        public bool HasWarnings
        {
            get => _hasWarnings;
            set => SetAndNotifyPropertyChanged(ref _hasWarnings, value);
        }

        public AbstractIcons Icon
        {
            get => _icon;
            set => SetAndNotifyPropertyChanged(ref _icon, value);
        }

        public IModifier Modifier
        {
            get => _modifier;
            set => SetAndNotifyPropertyChanged(ref _modifier, value);
        }

        public ICommand MouseEnterCommand { get; }

        public ICommand MouseLeaveCommand { get; }

        public string Name
        {
            get => _name;
            set => SetAndNotifyPropertyChanged(ref _name, value);
        }

        public ICommand OnButtonClicked { get; }

        public ISelection SelectionDefinition
        {
            get => _selectionDefinition;
            private set => SetAndNotifyPropertyChanged(ref _selectionDefinition, value);
        }

        public AntStyleState StyleState
        {
            get => _styleState;
            set => SetAndNotifyPropertyChanged(ref _styleState, value);
        }

        /// <summary>
        /// A hidden modifier is drawn as disabled, and a visible one as active.
        /// </summary>
        private AntStyleState CalculateState(IModifier modifier)
        {
            if (!modifier.ModifierCore.Visible)
                return AntStyleState.Disabled;

            return AntStyleState.Active;
        }

        /// <summary>
        /// Sets Modifier first, because CalculateState reads it back; each setter raises a change
        /// notification for bindings.
        /// </summary>
        public void Attach(IModifier value)
        {
            Modifier = value;
            Name = ModifierNameResolverService.ResolveName(value);
            Icon = value.Icon;
            StyleState = CalculateState(Modifier);
            // The selection is keyed by the modifier's key, not by this view model.
            SelectionDefinition = new ModifierSelectionOld(value.ModifierCore.Key);
        }

        /// <summary>
        /// Restores the same values a fresh instance would show, with an Active style and no icon,
        /// before the instance goes back to the pool.
        /// </summary>
        public void Detach()
        {
            Modifier = null;
            Name = null;
            Icon = AbstractIcons.None;
            SelectionDefinition = null;
            StyleState = AntStyleState.Active;
        }

        internal void SetHasWarnings(bool value)
        {
            HasWarnings = value;
        }
    }
}
