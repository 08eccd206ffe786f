/*
 * Converts values of any type to and from string data.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface ITagSerializer
    {
        T Deserialize<T>(string data);
        string Serialize<T>(T value);
    }
}
