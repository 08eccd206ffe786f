/*
 * Turns a possibly absent serialization package into a definite package.
 */
using Dratanor.Foundation;
using Dratanor.Library.Serializable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface ISerializationPackageFitter
    {
        SerializationPackage Fit(Maybe<SerializationPackage> data);
    }
}
