/*
 * Presents a presentation's extra colors as a recent-color collection, reading from and adding to
 * that presentation's ExtraColors list.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming
{
    using Dratanor.Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;

    using Color = global::Grunt.Chromatics.Color;

    public sealed class PowerPointRecentColorCollection : IPowerPointRecentColorCollection, IRecentColorCollection
    {
        private readonly IExtraColors _extraColors;

        public PowerPointRecentColorCollection(IDocumentWindow documentWindow)
        {
            // Taken once from the window's presentation, so all later reads and pushes use this
            // same list.
            this._extraColors = documentWindow.Presentation.ExtraColors;
        }

        public int Count
        {
            get { return this._extraColors.Count; }
        }

        public Color this[int index]
        {
            // Converts the stored Office RGB value back to a Color.
            get { return this._extraColors[index].ToColor(); }
        }

        public void Push(Color color)
        {
            // Converts the color to Office RGB form before adding it, which is the reverse of the
            // indexer's conversion.
            this._extraColors.Add(color.ToOfficeRGB());
        }
    }
}
