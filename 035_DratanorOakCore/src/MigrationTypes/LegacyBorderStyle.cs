using System.Text.Json.Serialization;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Represents the visual style of a border, including color, thickness, and line.
/// </summary>
/// <param name="ZOrder">The rendering order for border display.</param>
/// <param name="Visibility">Whether the border is visible.</param>
/// <param name="Color">Color pointer for the border color.</param>
/// <param name="Thickness">Border thickness.</param>
/// <param name="Line">The line of the border.</param>
[Obsolete("Exists only as a migration type")]
public record LegacyBorderStyle(int ZOrder, bool Visibility, IColorPointer Color, double Thickness, Line Line)
{
    /// <summary>
    /// Custom serializer for <see cref="LegacyBorderStyle"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacyBorderStyle>
    {
        /// <summary>
        /// Member slots are fixed by index, so existing numbers must never be reused or reordered,
        /// or older documents would read into the wrong members.
        /// </summary>
        protected override void Configure()
        {
            // The constructor is skipped, so members are filled straight from stored data and no
            // constructor check runs on load.
            this.SkipConstructor = true;

            this.RegisterMember<int>(0, "ZOrder");
            this.RegisterMember<bool>(1, "Visibility");
            this.RegisterMember<IColorPointer>(2, "Color");
            this.RegisterMember<double>(3, "Thickness");
            this.RegisterMember<Line>(4, "Line");
        }
    }
}
