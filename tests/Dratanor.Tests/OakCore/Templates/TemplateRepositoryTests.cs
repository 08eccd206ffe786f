/*
 * Loads the template repository twice over the same temporary user content folder, as two starts
 * of the add-in would, and checks which local folder crates each load lists. The first load lists
 * the default Templates folder under the content folder. A crate added through AddOrUpdate is
 * persisted, so the second load lists it after the default, under its display name.
 */
using System.Reactive.Linq;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Templates;
using Dratanor.Serialization;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.OakCore.Templates;

/// <summary>
/// The user's template collections, as the add-in loads them at its start: the first start lists
/// the user's own template folder; a collection added is still there at the next start.
/// </summary>
public sealed class TemplateRepositoryTests : IDisposable
{
    /// <summary>
    /// Unique per instance, and deleted in Dispose if a load created it.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "h20-content-" + Guid.NewGuid());

    public void Dispose()
    {
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, recursive: true);
    }

    // Loaded as the add-in's registrator loads the repository on its first resolve.
    private ITemplateRepository Start()
    {
        var analyser = new GruntTypeAnalyser();
        var serialization = new SerializationService(new DratanorTypeModelRegistrator(new RootTypeModelProvider(new TypeModel(analyser)), analyser, []));
        // The environment answers only the user content folder, and every configuration switch
        // reports true.
        var environment = FakeHost.Create<IEnvironment>(("UserContentFolder", _folder));
        var configuration = FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(
            ("IsEnabledObservable", new Func<string, IObservable<bool>>(_ => Observable.Return(true))));
        return new XmlTemplateRepositoryFactory(serialization, new FileSystem(), environment, configuration).Load();
    }

    /// <summary>
    /// Assumes every crate's source is a local folder, so the cast fails the test for any other
    /// kind.
    /// </summary>
    private static string[] Folders(ITemplateRepository repository) =>
        [.. repository.CurrentOwners.SelectMany(owner => owner.Crates).Select(crate => ((LocalFolderTemplateSource)crate.Source).Location.Path)];

    [Fact]
    public void The_first_start_lists_the_users_template_folder_and_a_collection_added_is_there_at_the_next_start()
    {
        var first = Start();
        Assert.Equal([Path.Combine(_folder, "Templates")], Folders(first));

        var shared = Path.Combine(_folder, "Shared");
        var source = new LocalFolderTemplateSource(new AbsoluteFilePath(shared), "Shared", TemplateSourcePermission.Full);
        first.AddOrUpdate(new LocalTemplateSourceCrate(LocalCrateKey.Create(shared), "Team templates", source));

        // A new repository read from the same folder, so whatever it lists comes from what the
        // first one stored.
        var next = Start();
        Assert.Equal([Path.Combine(_folder, "Templates"), shared], Folders(next));
        // The added crate comes last, after the default one.
        Assert.Equal("Team templates", next.CurrentOwners.SelectMany(owner => owner.Crates).Last().DisplayName);
    }
}
