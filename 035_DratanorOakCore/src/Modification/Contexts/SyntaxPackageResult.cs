/*
 * Immutable snapshot produced by SyntaxPackage.ToResult. It holds the final tree, the property
 * collection, already resolved calculation results, the reported notifications and the ambient
 * context. The constructor rejects null for every argument, so consumers can read each property
 * without null checks.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SyntaxPackageResult : ISyntaxPackageResult
	{
		public SyntaxPackageResult(ISyntaxTree syntaxTree, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, ImmutableList<IPageObjectNotification> notifications, ISyntaxAmbientContext ambientContext)
		{
			SyntaxTree = syntaxTree ?? throw new ArgumentNullException(nameof(syntaxTree));
			Properties = properties ?? throw new ArgumentNullException(nameof(properties));
			Calculations = calculations ?? throw new ArgumentNullException(nameof(calculations));
			Notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));

			AmbientContext = ambientContext ?? throw new ArgumentNullException(nameof(ambientContext));
		}

		public ISyntaxAmbientContext AmbientContext { get; }

		/// <summary>
		/// Holds resolved results, not the unresolved calculation collection kept by SyntaxPackage.
		/// </summary>
		public ISyntaxCalculationResultCollection Calculations { get; }

		public ImmutableList<IPageObjectNotification> Notifications { get; }

		public ISyntaxPropertyCollection Properties { get; }

		public ISyntaxTree SyntaxTree { get; }
	}
}
