using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.Contextual;
using Dratanor.Library.Geometry;
using Dratanor.Library.Helper;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;
using Dratanor.UI.WpfControls.Behaviors;
using Dratanor.UI.WpfControls.Primitives;
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.V2.Conditioning;
using Dratanor.Input;
using Dratanor.Oak.Core.Chart.Axes;
using Dratanor.Oak.Core.Chart.AxisItems;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Scheme;
using Dratanor.Oak.UI.Annotations;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using System.Collections.Immutable;
using System.Windows;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Chooses whether a quick find result executes the match or only selects it.
    /// </summary>
    public enum QuickFindMode
    {
        Execute,
        Select
    }
}
