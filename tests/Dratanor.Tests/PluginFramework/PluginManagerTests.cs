/*
 * Checks that PluginManager loads the plugins folder and lists its types. Loading a file that is
 * not an assembly must raise FileLoadException wrapping BadImageFormatException.
 */
using Dratanor.PluginFramework;
using Xunit;

namespace Dratanor.Tests.PluginFramework;

public class PluginManagerTests
{
    /// <summary>
    /// Keeps only types from the Dratanor.Tests.Plugin assembly and sorts them by name, so other
    /// loaded assemblies and the order of discovery do not matter.
    /// </summary>
    private static IEnumerable<string> PluginTypeNames(IEnumerable<Type> types) =>
        types.Where(type => type.Assembly.GetName().Name == "Dratanor.Tests.Plugin").Select(type => type.Name).OrderBy(name => name);

    [Fact]
    public void LoadsThePluginsFolderAndListsItsPublicConcreteTypes()
    {
        var manager = new PluginManager();
        manager.Load();

        Assert.Equal(new[] { "SamplePlugin", "SamplePluginWithArgument" }, PluginTypeNames(manager.Get<object>()));
        // SamplePluginWithArgument is listed by Get but not by GetWithEmptyConstructor.
        Assert.Equal(new[] { "SamplePlugin" }, PluginTypeNames(manager.GetWithEmptyConstructor<object>()));
    }

    [Fact]
    public void AFileThatIsNoAssemblyFailsToLoad()
    {
        var path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, "no assembly");
            // The temp file holds plain text, so loading it fails.
            var error = Assert.Throws<FileLoadException>(() => new PluginManager().LoadPlugin(path));
            Assert.IsType<BadImageFormatException>(error.InnerException);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
