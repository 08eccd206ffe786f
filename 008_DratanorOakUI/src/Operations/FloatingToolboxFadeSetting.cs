using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.Events;
using Dratanor.Oak.Core.Gizmos;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.Core.Modification.Infrastructure;

namespace Dratanor.Oak.UI.Operations
{
    public enum FloatingToolboxFadeSetting
    {
        Quick,
        Normal
    }
}
