using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class DefaultFontSizeOptionsDropDown : IFontSizeOptionsDropDown
    {
        /// <summary>
        /// Sizes are in points and listed in ascending order, which is the order the dropdown shows
        /// them in.
        /// </summary>
        private static readonly ImmutableArray<double> s_fontSizes = ImmutableArray.Create(new double[]
        {
            8, 9, 10, 10.5, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96
        });

        public DefaultFontSizeOptionsDropDown()
        {
            // Each option ID is this prefix plus the size; the prefix carries the name of the font
            // size command (Behavior's SetFontSizeCommand, which stays out of the build).
            DropDownID = "Dratanor.Grunt.SetFontSizeCommand";

            // Capacity matches the fixed size list, so the builder never grows.
            var builder = ImmutableArray.CreateBuilder<FontSizeOption>(s_fontSizes.Length);

            foreach (double size in s_fontSizes)
            {
                FontSizeOption option = new FontSizeOption(DropDownID, size);
                builder.Add(option);
            }

            FontSizeOptions = builder.ToImmutable();
        }

        #region IFontSizeOptionsDropDown

        public string DropDownID { get; }

        public ImmutableArray<FontSizeOption> FontSizeOptions { get; }

        #endregion // IFontSizeOptionsDropDown
    }
}
