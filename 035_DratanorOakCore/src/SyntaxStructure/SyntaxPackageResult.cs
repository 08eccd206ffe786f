/*
 * Read-only snapshot produced from a package, holding the tree, properties, calculation results
 * that are already resolved, a notification list and the ambient context; the package's stack
 * depth is not kept.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SyntaxPackageResult : ISyntaxPackageResult
{
    /// <summary>
    /// Every argument is required: any null throws ArgumentNullException before the object exists,
    /// so the getters never return null.
    /// </summary>
    public SyntaxPackageResult(ISyntaxTree syntaxTree, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, ImmutableList<IPageObjectNotification> notifications, ISyntaxAmbientContext ambientContext)
    {
        SyntaxTree = syntaxTree ?? throw new ArgumentNullException(nameof(syntaxTree));
        Properties = properties ?? throw new ArgumentNullException(nameof(properties));
        Calculations = calculations ?? throw new ArgumentNullException(nameof(calculations));
        Notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));
        AmbientContext = ambientContext ?? throw new ArgumentNullException(nameof(ambientContext));
    }

    #region Properties

    public ISyntaxAmbientContext AmbientContext { get; }

    public ISyntaxCalculationResultCollection Calculations { get; }

    public ImmutableList<IPageObjectNotification> Notifications { get; }

    public ISyntaxPropertyCollection Properties { get; }

    public ISyntaxTree SyntaxTree { get; }

    #endregion
}
