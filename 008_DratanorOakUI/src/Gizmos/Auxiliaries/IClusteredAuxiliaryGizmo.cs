/*
 * An input element that also reports read-only highlighted and selected flags. Nothing in this
 * contract sets them, so the implementer owns both states.
 */
using System.Windows;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Auxiliaries
{
    public interface IClusteredAuxiliaryGizmo : IInputElement
    {
        bool IsHighlighted { get; }
        bool IsSelected { get; }
    }
}
