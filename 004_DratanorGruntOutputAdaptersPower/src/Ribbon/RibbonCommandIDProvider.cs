/*
 * Turns blueprint types or plain identifiers into ribbon control IDs by adding the
 * "Dratanor.Grunt." prefix. For example, AlignTopCommandBlueprint becomes
 * "Dratanor.Grunt.AlignTopCommandBlueprint".
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public sealed class RibbonCommandIDProvider : ICommandIDProvider<IPowerPointCommandHandlerBlueprint>
    {
        #region Constants

        private const string c_name = "Dratanor.Grunt.";

        #endregion // Constants

        #region ICommandIDProvider<IPowerPointCommandHandlerBlueprint>

        public string CreateID(IPowerPointCommandHandlerBlueprint blueprint)
        {
            // Uses the runtime type, so a subclass gets its own name and not the name of the
            // declared type. A null blueprint makes GetType throw.
            Type type = blueprint.GetType();
            return CreateID(type.Name);
        }

        public string CreateID(string identifier)
        {
            // Rejects null, empty and whitespace-only identifiers, so an ID is never just the bare
            // prefix.
            if (string.IsNullOrWhiteSpace(identifier))
            {
                throw new ArgumentException(message: $"{nameof(identifier)} must be non-empty", paramName: nameof(identifier));
            }

            return $"{c_name}{identifier}";
        }

        public string CreateID<TSpecific>()
            where TSpecific : IPowerPointCommandHandlerBlueprint
        {
            // Uses the type given at compile time; when it is the same as the runtime type, the
            // result equals the blueprint overload's.
            Type type = typeof(TSpecific);
            return CreateID(type.Name);
        }

        #endregion // ICommandIDProvider<IPowerPointCommandHandlerBlueprint>
    }
}
