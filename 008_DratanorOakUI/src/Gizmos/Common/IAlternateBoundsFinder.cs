using System;
using System.Windows;
using Dratanor.Foundation;
using Dratanor.Foundation.Algorithms;
using Dratanor.Library.Collections;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Positioning;
using Dratanor.Oak.Core.Modification.Presentation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Renderings;
using Dratanor.Oak.Core.SyntaxStructure;
using ImmutableDictionary = System.Collections.Immutable.ImmutableDictionary;
using System.Collections.Immutable;
using Dratanor.Data.Serialization;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Formatting.Exceptions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel.PageObjects;
using Dratanor.Oak.Core.Modification.Content;
using Dratanor.Oak.Core.Modification.Figures;
using Dratanor.Oak.Core.Modification.Infrastructure;
using Dratanor.Oak.Core.Modification.Plotting;
using Dratanor.Oak.Core.Plotting.Axes;
using Dratanor.Oak.Core.ProjectResultEvents.ContentOperations;
using Dratanor.Oak.Core.ProjectResultEvents.DomainOperations;
using Dratanor.Oak.Core.PropertyMetas;
using Dratanor.Oak.Core.Validation;
using Dratanor.Oak.Core.Validation.Paths;
using Dratanor.Oak.Resources.Properties;
using Dratanor.Oak.UI.Gizmos.Gantt;
using Dratanor.Oak.UI.Gizmos.Scatter;
using Dratanor.Oak.UI.Resources;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// Both GetContext overloads return an empty Maybe when no preview context applies.
    /// </summary>
    public interface IAlternateBoundsFinder
    {
        Maybe<GanttPreviewContext> GetContext();
        Maybe<PlotDefinitionPreviewContext> GetContext(PlotDefinitionKey plotDefinitionKey);
        /// <summary>
        /// Returns null when no bounds are found for the node matched by nodeFinder in the
        /// previewed result.
        /// </summary>
        Rect? Preview(IPreviewContext context, ProjectVisitorProcess changeProcess, Func<ISyntaxNodePath, bool> nodeFinder);
    }
}
