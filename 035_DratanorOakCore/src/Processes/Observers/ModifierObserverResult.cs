using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Processes.Observers
{
	/// <summary>
	///   Result of applying a modifier to a modifiable page object.
	/// </summary>
	public class ModifierObserverResult
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="ModifierObserverResult" /> class.
		/// </summary>
		/// <param name="pageObject"> The <see cref="IModifiablePageObject" /> </param>
		/// <param name="modifier"> The new <see cref="IModifier" /> </param>
		/// <param name="modifierPageObjectResult"> The <see cref="IModifiablePageObjectResult" /> to apply </param>
		/// <param name="warnings"> The warnings from the modifier. </param>
		public ModifierObserverResult(IModifiablePageObject pageObject,
			IModifier modifier,
			IModifiablePageObjectResult modifierPageObjectResult,
			ImmutableArray<IPageObjectModifierNotification> warnings)
		{
			// Warnings is a struct and is not checked, so a default array can be stored; the other
			// three arguments must be non-null.
			PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
			Modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
			Warnings = warnings;
			ModifierPageObjectResult =
				modifierPageObjectResult ?? throw new ArgumentNullException(nameof(modifierPageObjectResult));
		}

		/// <summary>
		///   Gets a <see cref="IModifiablePageObjectResult" /> result to apply to the
		///   corresponding <see cref="IModifiablePageObject" />.
		/// </summary>
		public IModifiablePageObjectResult ModifierPageObjectResult { get; }

		/// <summary>
		///   Gets a <see cref="IModifier" />.
		/// </summary>
		public IModifier Modifier { get; }

		/// <summary>
		///   Gets a <see cref="IModifiablePageObject" />.
		/// </summary>
		public IModifiablePageObject PageObject { get; }

		/// <summary>
		///   Gets <see cref="Warnings" /> optional warnings from <see cref="Modifier" />
		/// </summary>
		public ImmutableArray<IPageObjectModifierNotification> Warnings { get; }
	}
}
