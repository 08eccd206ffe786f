/*
 * A Color property key that is used as a type; its constructor is private.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class FillProperty : ISyntaxProperty<Color>
	{
		private FillProperty() { }
	}
}
