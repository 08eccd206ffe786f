/*
 * Fixed values for design-time previews of a data service embed view. Every property with a getter
 * body returns a constant, so the designer always shows the same command and connection icons, the
 * same connection labels and a state that is not embedded.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design
{
    public class DataServiceEmbedDVM
    {
        public AbstractIcons CommandIcon
        {
            get { return AbstractIcons.Document; }
        }

        public AbstractIcons ConnectionTypeIcon
        {
            get { return AbstractIcons.Trash; }
        }

        public string ConnectionTypeName
        {
            get { return "PowerPoint"; }
        }

        public string ConnectionType
        {
            get { return "External connection"; }
        }
        public string ConnectionWord
        {
            get { return "from"; }
        }

        public System.Windows.Input.ICommand EmbedCommand { get; }

        public bool IsEmbeded
        {
            get { return false; }
        }
    }
}
