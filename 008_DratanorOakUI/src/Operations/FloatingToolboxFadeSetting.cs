/*
 * Two fade speeds for floating toolboxes; Quick is the zero default.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.Events;
using Dratanor.Oak.UI.Gizmos.Common;

namespace Dratanor.Oak.UI.Operations
{
    public enum FloatingToolboxFadeSetting
    {
        Quick,
        Normal
    }
}
