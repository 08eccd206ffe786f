namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    /// <summary>
    /// One slide of a presentation file: its index and its title.
    /// </summary>
    public sealed class SlideMetaData
    {
        public SlideMetaData(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; }

        public string Name { get; }
    }
}
