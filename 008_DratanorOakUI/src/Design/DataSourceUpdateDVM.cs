/*
 * Declares a public class whose only member is an explicit parameterless constructor with an empty
 * body. An instance carries no data and behaves like one built by the implicit default
 * constructor.
 */
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Foundation.Arc;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.ViewModels.DataConnections;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Design
{
    public class DataSourceUpdateDVM
    {
        public DataSourceUpdateDVM()
        {
        }
    }
}
