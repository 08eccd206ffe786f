/*
 * A double-valued editor context that also carries the fixed list of line thicknesses the picker
 * offers.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.Collections.Immutable;
    using Dratanor.Oak.Core.OptionProviders;

    /// <summary>
    /// A line thickness control's state, with the thicknesses it offers.
    /// </summary>
    public sealed class ToolboxThicknessContext : ToolboxEditorContext<double>, IToolboxThicknessContext
    {
        public ToolboxThicknessContext(double value)
            : base(value)
        {
            // The list is built once per context, in ascending order from 0 (no line) to 6 points.
            // Some labels are assembled from char codes, and each option's number is its thickness
            // in points.
            Options = ImmutableArray.Create(
                new ThicknessOption("No line", 0.0),
                new ThicknessOption($"{(char)188} pt", 0.25),
                new ThicknessOption($"{(char)189} pt", 0.5),
                new ThicknessOption($"{(char)190} pt", 0.75),
                new ThicknessOption("1 pt", 1),
                new ThicknessOption($"1{(char)189} pt", 1.5),
                new ThicknessOption($"2{(char)188} pt", 2.25),
                new ThicknessOption("3 pt", 3.0),
                new ThicknessOption($"4{(char)188} pt", 4.25),
                new ThicknessOption("6 pt", 6));
        }

        public ImmutableArray<ThicknessOption> Options { get; }
    }
}
