/*
 * Shows drop targets for moving a page object to another slot on the active slide, and tracks
 * whether such a move is running. StartMove finds the object's result and the active slide, then
 * asks SlotPositioning for slots. It fills DropPoints with one SlideDropPoint per slot, captures
 * the mouse and sets IsMoveInProgress so the position layer shows. Every path that ends a move
 * releases the mouse capture: a mouse down, OnDelegatedCommandExecuted or TryCancelMove. Each
 * release raises CaptureReleased, whose handler clears the flag and empties DropPoints.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Positioning;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    ///     Interaction logic for PageObjectPositionControl.xaml
    /// </summary>
    public partial class PageObjectPositionControl :
            IDelegatedCommandHost,
            INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies both the slide size read at construction and the active slide that StartMove
        /// places targets on.
        /// </summary>
        private readonly IDocumentWindow                         _documentWindow;
        /// <summary>
        /// Filled only by StartMove and emptied on cancel or capture release, so it holds targets
        /// only while a move is set up.
        /// </summary>
        private readonly ObservableCollection<SlideDropPoint>    _dropPoints;
        /// <summary>
        /// Holds the mouse for this control's subtree during a move; its CaptureReleased event is
        /// where move state is torn down.
        /// </summary>
        private readonly MouseCaptureService<PageObjectPositionControl> _mouseService;
        private readonly IResultInspector                        _resultInspector;
        private readonly ISlideInterfaceModel                    _slideInterfaceModel;
        private readonly IStatefulCommandHandlerContainer        _statefulCommandHandlerContainer;
        
        private          Boolean                                 _isMoveInProgress;
        private          EventListener                           _listener;
        private          Double                                  _pageMargin;
        
        public PageObjectPositionControl(
                IDocumentWindow                  documentWindow,
                ISlideInterfaceModel             slideInterfaceModel,
                IResultInspector                 resultInspector,
                IStatefulCommandHandlerContainer statefulCommandHandlerContainer)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof (documentWindow));
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof (slideInterfaceModel));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof (resultInspector));
            _statefulCommandHandlerContainer = statefulCommandHandlerContainer ?? throw new ArgumentNullException(nameof (statefulCommandHandlerContainer));

            _dropPoints = new ObservableCollection<SlideDropPoint>();
            // Slide size is read once here; nothing in this class refreshes it afterwards, though
            // the public setters allow it to be replaced.
            SlideWidth = _documentWindow.Presentation.PageSetup.SlideWidth;
            SlideHeight = _documentWindow.Presentation.PageSetup.SlideHeight;
            
            _mouseService = new MouseCaptureService<PageObjectPositionControl>(this, CaptureMode.SubTree, true);
            // Subscribing before any capture exists means every later release, whatever causes it,
            // reaches OnMouseCaptureReleased.
            _listener.SubscribeStrong<IMouseCaptureService, EventArgs>(_mouseService.CaptureReleased, OnMouseCaptureReleased);

            InitializeComponent();
        }
        
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;
        
        public ObservableCollection<SlideDropPoint> DropPoints => _dropPoints;
        
        public Boolean IsMoveInProgress
        {
            get => _isMoveInProgress;

            set
            {
                // Setting the same value again returns early, so no notification is raised.
                if (_isMoveInProgress == value)
                {
                    return;
                }
                
                _isMoveInProgress = value;
                
                // PositionLayerVisibility is derived from this flag, so it is the property
                // announced when the flag changes.
                OnPropertyChanged(nameof (PositionLayerVisibility));
            }
        }
        
        public Double PageMargin
        {
            get => _pageMargin;

            set
            {
                // A value that IsCloseTo judges equal to the current margin is ignored, and no
                // PropertyChanged event fires for it.
                if (PageMargin.IsCloseTo(value))
                {
                    return;
                }

                _pageMargin = value;
                
                OnPropertyChanged(nameof (PageMargin));
            }
        }
        
        /// <summary>
        /// For example, while no move is running the layer is Collapsed and takes no layout space;
        /// once StartMove sets the flag it becomes Visible.
        /// </summary>
        public Visibility PositionLayerVisibility => IsMoveInProgress
                ? Visibility.Visible
                : Visibility.Collapsed;
        
        public Double SlideHeight { get; set; }
        
        public Double SlideWidth { get; set; }
        
        /// <summary>
        /// Returns the control to idle after any capture release: the flag goes false, which hides
        /// the layer, and all drop points are removed.
        /// </summary>
        private void OnMouseCaptureReleased(IMouseCaptureService sender, EventArgs args)
        {
            IsMoveInProgress = false;
            
            Reset();
        }

        /// <summary>
        /// Clears only the targets; it neither releases capture nor touches IsMoveInProgress.
        /// </summary>
        private void Reset()
        {
            _dropPoints.Clear();
        }

        /// <inheritdoc/>
        public void OnDelegatedCommandExecuted()
        {
            // Releasing capture here fires CaptureReleased, so the move ends once a delegated
            // command has run.
            _mouseService.ReleaseCapture();
        }

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            
            // The base handler runs first; then any mouse down that reaches this control ends the
            // move through the capture release.
            _mouseService.ReleaseCapture();
        }
        
        protected virtual void OnPropertyChanged([CallerMemberName] String propertyName = null) =>
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void StartMove(PageObjectKey pageObjectKey)
        {
            // Throws when called from a thread other than the control's dispatcher, because the
            // method changes an observable collection and captures the mouse.
            VerifyAccess();
            
            var result = _resultInspector.FindPageObjectResult(pageObjectKey);

            // An unknown key starts no move and leaves DropPoints and the flag unchanged; the same
            // holds when no slide is active.
            if (result == null)
            {
                return;
            }
            
            var activeSlide = _documentWindow.ActiveSlide;

            if (activeSlide == null)
            {
                return;
            }
            
            var slots = SlotPositioning.GetSlots(_slideInterfaceModel, _resultInspector, activeSlide);

            // Targets from an earlier move are cleared before the new ones are added.
            _dropPoints.Clear();

            foreach (var slot in slots)
            {
                // Each target pairs the object's current position with one slot's position,
                // claimant and placeholder, and gets this control as host; with zero slots the
                // move still starts, with no targets.
                var dropPoint = new SlideDropPoint(
                        pageObjectKey,
                        result.PageObject.Position,
                        slot.Position,
                        slot.Claimant,
                        slot.Placeholder,
                        activeSlide,
                        this,
                        _statefulCommandHandlerContainer);
                
                _dropPoints.Add(dropPoint);
            }

            // Capture is taken only after the targets exist; the flag is set last to reveal the
            // layer.
            _mouseService.EstablishCapture();
            
            IsMoveInProgress = true;
        }

        public Boolean TryCancelMove()
        {
            // Reset runs first, so targets are cleared even when no capture is held.
            Reset();

            // Returns true only when a capture was active; releasing it raises CaptureReleased,
            // which also clears the flag. When it returns false, IsMoveInProgress is left as it
            // was.
            if (_mouseService.IsCaptured)
            {
                _mouseService.ReleaseCapture();
                
                return true;
            }

            return false;
        }
    }
}
