/*
 * Reports whether any modifier in a sequence satisfies the predicate, stopping at the first match.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Modification
{
	public static class ModifierVisitor
	{
		public static bool Any(IEnumerable<IModifier> modifiers, Predicate<IModifier> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException(nameof(predicate));
			// An empty sequence gives false.
			foreach(var modifier in modifiers)
			{
				if (predicate(modifier))
					return true;
			}
			return false;
		}
	}
}
