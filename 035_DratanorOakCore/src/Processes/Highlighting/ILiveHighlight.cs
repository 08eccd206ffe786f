using Dratanor.Library.Collections;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Highlighting {

    /// <summary>
    /// A highlight that supports checking if nodes are currently highlighted.
    /// </summary>
    public interface ILiveHighlight : IHighlight {

        /// <summary>Returns true if the node path is currently highlighted.</summary>
        /// <param name="nodePath">A node path</param>
        /// <returns>True if the node is highlighted</returns>
        bool IsHighlighted(ISyntaxNodePath nodePath);
    }
}
