/*
 * Gives design-time tooling an ICommandLocator whose command list is filled once, in the
 * constructor, with sample items.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    ///     Fake stuff for Design time
    /// </summary>
    internal class DesignCommandsBehavior : ICommandLocator
    {
        public DesignCommandsBehavior()
        {
            // Three separate CommandDVM instances with the same name, tooltip and icon, enough to
            // show a populated list.
            Commands = new ObservableCollection<CommandVM>();
            Commands.Add(new CommandDVM());
            Commands.Add(new CommandDVM());
            Commands.Add(new CommandDVM());
        }

        public ObservableCollection<CommandVM> Commands { get; }
    }
}
