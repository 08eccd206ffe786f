using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed partial class AuxiliaryToolboxEditVM
    {
        /// <summary>
        /// The line of the first node the selector finds (nodes that disagree show the first);
        /// none without such a node.
        /// </summary>
        private static Line ResolveDashStyle(ISyntaxPackageResult package, ISyntaxNodeSelector selector)
        {
            return ToolboxSourceStateModule.StateFromSource<Line, LineProperty>(package, selector).Value;
        }
    }
}
