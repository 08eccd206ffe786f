/*
 * Variant of the base page model with a fixed icon, no brush, and IsFetching fixed at false; both
 * constructors pass straight through to the base.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design.DataConnections
{
    internal sealed class DataConnectionManagerPageObjectDVM3 : DataConnectionManagerPageObjectDVM
    {
        public DataConnectionManagerPageObjectDVM3()
        {
        }

        public DataConnectionManagerPageObjectDVM3(string description, string pageName) : base(description, pageName)
        {
        }

        public AbstractIcons Icon => AbstractIcons.DesignRegular;

        public override bool IsFetching => false;
    }
}
