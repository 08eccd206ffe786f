using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A reference shown as a chip: a primary command (open what it refers to), an optional
    /// secondary one (such as remove), further commands, and a preview while hovered.
    /// </summary>
    public abstract class ReferenceVM : ViewModelBase, IFilterReferenceVM
    {
        protected ReferenceVM(IUICommand primaryCommand, IUICommand secondaryCommand, IEnumerable<IUICommand> commands)
        {
            PrimaryCommand = primaryCommand ?? throw new ArgumentNullException(nameof(primaryCommand));
            SecondaryCommand = secondaryCommand;
            Commands = commands?.ToImmutableArray() ?? ImmutableArray<IUICommand>.Empty;
        }

        public ImmutableArray<IUICommand> Commands { get; }

        public bool HasSecondaryCommand => SecondaryCommand != null;

        public virtual bool IsValid => true;

        public abstract ICommand PreviewBeginCommand { get; }

        public abstract ICommand PreviewEndCommand { get; }

        public IUICommand PrimaryCommand { get; }

        public IUICommand SecondaryCommand { get; }

        public virtual void Dispose()
        {
        }
    }
}
