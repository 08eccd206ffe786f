/*
 * Holds what a finished package yields: the final syntax tree, its property collection and
 * calculation results, the ambient context they resolve against, and the notifications raised
 * along the way. These are the same context, property and calculation types that the value
 * resolvers, INumberRunCache and ILabelCalculation take, so one result supplies what they need.
 */
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;
using System.Collections.Frozen;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Resources;
using Dratanor.Library.BlendingModes;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPackageResult
{
    ISyntaxAmbientContext AmbientContext { get; }
    ISyntaxCalculationResultCollection Calculations { get; }
    ImmutableList<IPageObjectNotification> Notifications { get; }
    ISyntaxPropertyCollection Properties { get; }
    ISyntaxTree SyntaxTree { get; }
}
