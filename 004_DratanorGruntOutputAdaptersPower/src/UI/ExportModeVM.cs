/*
 * Wraps an ExportMode value with a display name taken from its description, and treats two
 * wrappers as equal whenever their values match, so lists of them compare and look up by value.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Library.Extensions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public sealed class ExportModeVM
    {
        public ExportModeVM(ExportMode value)
        {
            Value = value;
            // The null fallback keeps Name non-null even when the value has no description.
            Name = value.GetDescription() ?? string.Empty;
        }

        public string Name { get; }
        public ExportMode Value { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is ExportModeVM exportModeVM))
                return false;

            return Value.Equals(exportModeVM.Value);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(Value);
        }
    }
}
