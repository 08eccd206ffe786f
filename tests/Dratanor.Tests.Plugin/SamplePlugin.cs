/*
 * Empty ISamplePlugin implementations that differ only in how they can be created: public
 * parameterless, string argument only, abstract, internal.
 */
namespace Dratanor.Tests.Plugin;

public interface ISamplePlugin
{
}

public class SamplePlugin : ISamplePlugin
{
}

public class SamplePluginWithArgument : ISamplePlugin
{
    public SamplePluginWithArgument(string name)
    {
    }
}

public abstract class AbstractSamplePlugin : ISamplePlugin
{
}

internal class HiddenSamplePlugin : ISamplePlugin
{
}
