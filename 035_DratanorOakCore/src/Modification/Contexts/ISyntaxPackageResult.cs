/*
 * Exposes the outcome of an ISyntaxPackage as read-only properties: the syntax tree, its ambient
 * context, calculation results, the property collection, and notifications in an immutable list.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPackageResult
{
    ISyntaxAmbientContext AmbientContext { get; }

    ISyntaxCalculationResultCollection Calculations { get; }

    ImmutableList<IPageObjectNotification> Notifications { get; }

    ISyntaxPropertyCollection Properties { get; }

    ISyntaxTree SyntaxTree { get; }
}
