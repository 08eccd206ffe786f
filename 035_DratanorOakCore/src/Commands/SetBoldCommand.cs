/*
 * Immutable carrier of a font-weight change, holding the page object key, the customization target
 * and the weight to apply.
 */
using System;

using Dratanor.Library.Extensions;

using Microsoft.Extensions.DependencyInjection;

using Dratanor.Library.Serializable.Typography;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands
{
	public sealed class SetBoldCommand
	{
		public SetBoldCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, FontWeight value)
		{
			TableObjectKey = tableObjectKey;
			// Target is the only argument that is checked. A null target makes construction throw
			// ArgumentNullException, while the key and weight are stored as given.
			Target = target ?? throw new ArgumentNullException(nameof(target));
			Value = value;
		}

		public PageObjectKey TableObjectKey { get; }

		public IStaticCustomizationTarget Target { get; }

		public FontWeight Value { get; }
	}
}
