/*
 * Finds a custom layout whose name matches the given name, ignoring case, and returns the first
 * match in collection order or null when none matches.
 */
using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Utilities
{
	public sealed class CustomLayoutFinder : ICustomLayoutFinder
	{
		private bool CustomLayoutNameEquals(ICustomLayout customLayout, string candidateName)
		{
			// An exception while reading Name counts as a non-match, so one unreadable layout does
			// not stop the search.
			try
			{
				var name = customLayout.Name;

				return string.Equals(candidateName, name, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		}

		public ICustomLayout Find(ICustomLayoutCollection layouts, string name)
		{
			return layouts.FirstOrDefault(x =>
			{
				return CustomLayoutNameEquals(x, name);
			});
		}
	}
}
