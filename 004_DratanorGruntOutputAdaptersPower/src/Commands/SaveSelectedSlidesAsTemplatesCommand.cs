using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves the selected slides as templates of the given name into a local template folder.
    /// </summary>
    public sealed class SaveSelectedSlidesAsTemplatesCommand
    {
        public SaveSelectedSlidesAsTemplatesCommand(string name, IFilePath location)
        {
            Name = name;
            Location = location;
        }

        public IFilePath Location { get; }

        public string Name { get; }
    }
}
