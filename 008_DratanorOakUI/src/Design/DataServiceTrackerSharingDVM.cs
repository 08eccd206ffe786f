using System.Windows.Input;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    /// Design-time sample in which the fixed ShareCount of 3 always makes IsShared true.
    /// </summary>
    public sealed class DataServiceTrackerSharingDVM
    {
        public ICommand BreakLinkCommand { get; }

        public AbstractIcons CommandIcon { get { return AbstractIcons.ChainLink; } }

        public string CommandText
        {
            get { return "Break Link"; }
        }

        /// <summary>
        /// Whether or not this data service is considered to be shared in some capacity.
        /// </summary>
        public bool IsShared
        {
            get { return (ShareCount >= 1); }
        }

        public int ShareCount
        {
            get { return 3; }
        }
    }
}
