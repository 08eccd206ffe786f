using System.IO;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Library.IO;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Environment;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Templates;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// Loads the template repository from the XML file in the user's content folder that holds its
/// owners (a <see cref="TemplateSourcePackage"/>), and writes the owners back there each time they
/// change. With no file yet, the repository starts with the local owner of the user's template
/// folder, where the template saver and the template loader keep the user's templates.
/// </summary>
public sealed class XmlTemplateRepositoryFactory
{
    private const string FileName = "TemplateSources.xml";

    private readonly IConfiguration _configuration;
    private readonly IEnvironment _environment;
    private readonly IFileSystem _fileSystem;
    private readonly ISerializationService _serializationService;

    public XmlTemplateRepositoryFactory(ISerializationService serializationService, IFileSystem fileSystem, IEnvironment environment, IConfiguration configuration)
    {
        _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }

    public ITemplateRepository Load()
    {
        var filePath = Path.Combine(_environment.UserContentFolder, FileName);
        var owners = _fileSystem.FileExists(filePath) ? Read(filePath).Owners : CreateDefaultOwners();

        var repository = new InMemoryTemplateRepository(owners, _configuration);
        // The owners stream starts with the loaded list; each later list is a change to store. The
        // unfiltered list is stored, so owners a switch hides are kept.
        repository.Owners.Skip(1).Subscribe(_ => Write(filePath, new TemplateSourcePackage(repository.GetAllOwners())));
        return repository;
    }

    private FunctionalList<ITemplateOwner> CreateDefaultOwners()
    {
        var folder = Path.Combine(_environment.UserContentFolder, "Templates");
        var source = new LocalFolderTemplateSource(new AbsoluteFilePath(folder), "Templates", TemplateSourcePermission.Full);
        var crate = new LocalTemplateSourceCrate(LocalCrateKey.Create(folder), null, source);
        return FunctionalList.Create<ITemplateOwner>([new LocalTemplateOwner(FunctionalList.Create<ITemplateSourceCrate>([crate]))]);
    }

    private TemplateSourcePackage Read(string filePath)
    {
        using var stream = _fileSystem.CreateFileStream(filePath, FileMode.Open, FileAccess.Read);
        return _serializationService.Deserialize<TemplateSourcePackage>(new XmlSerializationIOFactory(), stream);
    }

    private void Write(string filePath, TemplateSourcePackage package)
    {
        _fileSystem.CreateDirectory(_environment.UserContentFolder);
        using var stream = _fileSystem.CreateFileStream(filePath, FileMode.Create, FileAccess.Write);
        _serializationService.Serialize(new XmlSerializationIOFactory(), stream, package);
    }
}
