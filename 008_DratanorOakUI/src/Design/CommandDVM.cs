/*
 * Design-time command item: the base class receives a relay command whose action is empty, and the
 * name, tooltip and folder icon are set to fixed values.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Design
{
    public sealed class CommandDVM : CommandVM
    {
        public CommandDVM() : base(new RelayCommand(() =>
        {
        }))
        {
            Name = "Open";
            Tooltip = "Open document";
            Icon = AbstractIcons.Folder;
        }
    }
}
