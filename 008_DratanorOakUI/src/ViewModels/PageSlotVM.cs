/*
 * Presents one page layout slot as a bindable rectangle and lets the user move a page object into
 * it. The slot's bounds are copied into Left, Top, Width and Height once, at construction.
 * IsClaimed is read live from the layout handler, and the layout's claim and unclaim events raise
 * its change notification. ClaimCommand either swaps the page object with the object already in
 * the slot, or places it in the empty slot, and then notifies the delegated command host.
 */
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using JetBrains.Annotations;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Library.Commands;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class PageSlotVM : ViewModelBase
    {
        #region Fields

        private readonly IDelegatedCommandHost _commandHandler;
        private readonly DocumentUtilityHub _documentUtilityHub;
        private readonly PageLayoutHandler _layout;
        private readonly IPageObject _pageObject;
        private readonly PageSlot _slot;
        private readonly IStatefulCommandHandlerContainer _statefulCommandHandlerContainer;

        private EventListener _listener;

        #endregion

        public PageSlotVM([NotNull] IPageObject pageObject, [NotNull] IDelegatedCommandHost commandHandler, [NotNull] PageLayoutHandler layout, [NotNull] PageSlot slot, [NotNull] IStatefulCommandHandlerContainer statefulCommandHandlerContainer, [NotNull] DocumentUtilityHub documentUtilityHub)
        {
            _pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            _commandHandler = commandHandler ?? throw new ArgumentNullException(nameof(commandHandler));
            _layout = layout ?? throw new ArgumentNullException(nameof(layout));
            _slot = slot ?? throw new ArgumentNullException(nameof(slot));
            _statefulCommandHandlerContainer = statefulCommandHandlerContainer ?? throw new ArgumentNullException(nameof(statefulCommandHandlerContainer));
            _documentUtilityHub = documentUtilityHub ?? throw new ArgumentNullException(nameof(documentUtilityHub));

            var bounds = _slot.Bounds;
            this.Left = bounds.Left;
            this.Top = bounds.Top;
            this.Width = bounds.Width;
            this.Height = bounds.Height;

            // Both claim and unclaim events re-raise IsClaimed for this slot whichever slot
            // actually changed. The binding then re-reads the live value from the layout.
            _listener.SubscribeWeak(_layout.SlotClaimed, (_layout, _) => this.OnPropertyChanged(nameof(this.IsClaimed)));
            _listener.SubscribeWeak(_layout.SlotUnclaimed, (_layout, _) => this.OnPropertyChanged(nameof(this.IsClaimed)));
        }

        /// <summary>
        /// A new RelayCommand is created on every read of this property.
        /// </summary>
        public ICommand ClaimCommand => new RelayCommand(this.MovePageObject);

        public double Height { get; }

        public bool IsClaimed => _layout.IsClaimed(_slot);

        public double Left { get; }

        public double Top { get; }

        public double Width { get; }

        /// <summary>
        /// When the slot is taken, a swap happens only if the page object already has a slot
        /// position. Otherwise the method returns early and the host is not notified.
        /// </summary>
        private void MovePageObject()
        {
            if (_layout.IsClaimed(_slot))
            {
                if (!(_pageObject.Position is SlotPositionDefinition))
                    return;

                var searchForPageObject = _layout.GetObjectAt(_slot);
                _statefulCommandHandlerContainer.Bake(new SwapPositionCommand(_pageObject, searchForPageObject)).Execute();
            }
            else
            {
                // An empty slot takes the object directly: its position becomes a slot position
                // built from the slot's key and bounds.
                _statefulCommandHandlerContainer.Bake(new SetPositionCommand(_pageObject.Key, SlotPositionDefinition.Create(_slot.Key, _slot.Bounds))).Execute();
            }

            // Reached after either a swap or a move, so the host hears about every change this
            // method executes.
            _commandHandler.OnDelegatedCommandExecuted();
        }
    }
}
