/*
 * Stands for one target spot on a slide where a page object can be placed. The control exposes the
 * spot's rectangle as button geometry for binding and reports whether another page object already
 * holds the spot. It also offers a claim command that moves the page object there. On an occupied
 * spot the two objects swap, and the occupant takes the moving object's current bounds. The new
 * positions go into one multi-position command, which is baked through the stateful handler
 * container and executed, and then the delegated command host is notified.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    using System;
    using System.Collections.Immutable;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Dratanor.Foundation;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Commands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.DocumentModel.Templating;
    using Dratanor.Oak.UI.Interfaces;
    using Dratanor.PowerPoint.Augmentation;

    /// <summary>
    ///     Interaction logic for SlideDropPoint.xaml
    /// </summary>
    public partial class SlideDropPoint : UserControl
    {
        /// <summary>
        /// Page object that already occupies this spot, or null when the spot is free; this chooses
        /// between a plain move and a swap.
        /// </summary>
        private readonly PageObjectKey? _claimant;
        private readonly IDelegatedCommandHost _commandHandler;
        /// <summary>
        /// Current position of the page object being moved; in a swap, its bounds become the
        /// claimant's new position.
        /// </summary>
        private readonly IPositionDefinition _pageObjectBounds;
        private readonly PageObjectKey _pageObjectKey;
        private readonly Maybe<IPlaceholder> _placeholder;
        /// <summary>
        /// Rectangle of this spot; it becomes the moving page object's new bounds and supplies the
        /// four button geometry values.
        /// </summary>
        private readonly Rectangle _position;
        private readonly ISlide _slide;
        private readonly IStatefulCommandHandlerContainer _statefulCommandHandlerContainer;

        /// <summary>
        /// The slide, command host and handler container must be non-null or an
        /// ArgumentNullException is thrown; the key, positions, claimant and placeholder are stored
        /// without checks.
        /// </summary>
        public SlideDropPoint(PageObjectKey pageObjectKey,
            IPositionDefinition pageObjectPosition,
            Rectangle position,
            PageObjectKey? claimant,
            Maybe<IPlaceholder> placeholder,
            ISlide slide,
            IDelegatedCommandHost commandHandler,
            IStatefulCommandHandlerContainer statefulCommandHandlerContainer)
        {
            _pageObjectKey = pageObjectKey;
            _pageObjectBounds = pageObjectPosition;
            _position = position;
            _claimant = claimant;
            _placeholder = placeholder;
            _slide = slide ?? throw new ArgumentNullException(nameof(slide));
            _commandHandler = commandHandler ?? throw new ArgumentNullException(nameof(commandHandler));
            _statefulCommandHandlerContainer = statefulCommandHandlerContainer ?? throw new ArgumentNullException(nameof(statefulCommandHandlerContainer));
            
            this.ButtonLeft = position.Left;
            this.ButtonTop = position.Top;
            this.ButtonWidth = position.Width;
            this.ButtonHeight = position.Height;

            // Change notifications for the geometry and IsClaimed are raised before
            // InitializeComponent loads the XAML content.
            this.OnPropertyChanged(nameof(this.ButtonLeft));
            this.OnPropertyChanged(nameof(this.ButtonTop));
            this.OnPropertyChanged(nameof(this.ButtonWidth));
            this.OnPropertyChanged(nameof(this.ButtonHeight));
            this.OnPropertyChanged(nameof(this.IsClaimed));

            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double ButtonHeight { get; }
        public double ButtonLeft { get; }
        public double ButtonTop { get; }
        public double ButtonWidth { get; }

        /// <summary>
        /// Each read returns a new RelayCommand that runs MovePageObject.
        /// </summary>
        public ICommand ClaimCommand
        {
            get
            {
                return new RelayCommand(this.MovePageObject);
            }
        }

        public bool IsClaimed
        {
            get
            {
                return this._claimant != null;
            }
        }

        /// <summary>
        /// Builds one position entry for a free spot and two for an occupied one. Example: a moving
        /// object at (0,0,100,50) dropped on a spot at (200,0,100,50) held by B ends at
        /// (200,0,100,50), and B ends at (0,0,100,50).
        /// </summary>
        private void MovePageObject()
        {
            ImmutableArray<(PageObjectKey PageObjectKey, CustomPositionDefinition Bounds, Maybe<IPlaceholder> Placeholder)
            > pageObjectPositions;

            if (this._claimant != null)
            {
                // target already has page object. Swap Positions
                var selfPosition = (
                    this._pageObjectKey,
                    CustomPositionDefinition.Create(this._position),
                    this._placeholder
                );

                // A swap needs the moving object's bounds as a concrete rectangle; when GetBounds
                // yields null, nothing changes and the host is not notified.
                var unwrappedBounds = this._pageObjectBounds.GetBounds();
                if (unwrappedBounds == null)
                {
                    // not a custom position. can't set claimant page object position
                    return;
                }
				
                var claimantPageObjectPosition = (
                    this._claimant.Value,
                    CustomPositionDefinition.Create(unwrappedBounds.Value),
                    this._placeholder
                );

                pageObjectPositions = ImmutableArray.Create(selfPosition, claimantPageObjectPosition);
            }
            else
            {
                // target is free
                pageObjectPositions = ImmutableArray.Create(
                    (
                        this._pageObjectKey,
                        CustomPositionDefinition.Create(this._position),
                        this._placeholder
                    )
                );
            }

            // The core's command sets several page objects' positions in one step; a page
            // object's position holds no placeholder, so the spot's placeholder is not passed on.
            // The object's own spot names it as the claimant too: the later entry then wins.
            var command = new SetMultiplePositionCommand(pageObjectPositions.Aggregate(
                    ImmutableDictionary<PageObjectKey, IPositionDefinition>.Empty,
                    (positions, x) => positions.SetItem(x.PageObjectKey, x.Bounds)));

            // Bake turns the plain command into one the stateful container can execute; the host
            // is notified only after Execute returns.
            this._statefulCommandHandlerContainer
                .Bake(command)
                .Execute();

            this._commandHandler.OnDelegatedCommandExecuted();
        }

        /// <summary>
        /// With no argument, the caller's member name becomes the property name in the raised
        /// event.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
