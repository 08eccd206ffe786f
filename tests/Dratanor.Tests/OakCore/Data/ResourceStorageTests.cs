/*
 * Checks that a ResourceCollection survives a serialization round trip and can still be queried by
 * key afterwards. It also checks that a ResourceDirectory lists only the image files in a folder.
 * ComposeSerialization builds the type model, the registrator and the I/O factory the serializer
 * needs. RoundTrip writes a value to memory with them and reads it back.
 */
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization;
using Xunit;

namespace Dratanor.Tests.OakCore.Data;

public sealed class ResourceStorageTests
{
    // Composed as the add-in's composition registrator does it.
    private static (SerializationService Service, IIOFactory Factory) ComposeSerialization()
    {
        var analyser = new GruntTypeAnalyser();
        var root = new RootTypeModelProvider(new TypeModel(analyser));
        var registrator = new DratanorTypeModelRegistrator(root, analyser, []);
        // The factory is returned alongside the service because RoundTrip must pass the same one
        // to Serialize and to Deserialize.
        return (new SerializationService(registrator), new DratanorIOFactorySelector().Communication);
    }

    private static T RoundTrip<T>(T value)
    {
        var (service, factory) = ComposeSerialization();
        using var stream = new MemoryStream();
        service.Serialize(factory, stream, value);
        // Writing leaves the stream at its end, so without rewinding, Deserialize would start
        // reading where no data remains.
        stream.Position = 0;
        return service.Deserialize<T>(factory, stream);
    }

    [Fact]
    public void A_logo_saved_with_the_resources_is_read_back_by_its_key()
    {
        var content = ImmutableByteArray.Create(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
        var logo = new ImageResource(ResourceItemKey.CreateFromContent(content), "logo.png", 120, 40, content);

        var read = RoundTrip(ResourceCollection.Empty.AddResource(logo));

        // FindItem returns an optional value. HasValue shows the logo is still found under its
        // original key after deserialization.
        var found = read.FindItem<ImageResource>(logo.Key);
        Assert.True(found.HasValue);
        Assert.Equal("logo.png", found.Value.Name);
        Assert.Equal(content.ToArray(), found.Value.Content.ToArray());
        Assert.True(read.ValidateReference(logo.Key));
        // A new unique key was never added to the collection, so it does not validate.
        Assert.False(read.ValidateReference(ResourceItemKey.CreateUnique()));
    }

    [Fact]
    public void A_resource_folder_offers_its_images_only_and_a_missing_folder_offers_nothing()
    {
        // A fresh temporary folder keeps the test away from existing files. The finally block
        // deletes it, with its contents, even when an assertion fails.
        var folder = Directory.CreateTempSubdirectory();
        try
        {
            File.WriteAllBytes(Path.Combine(folder.FullName, "Logo.PNG"), [1, 2, 3]);
            File.WriteAllBytes(Path.Combine(folder.FullName, "copy.jpg"), [1, 2, 3]);
            // The text file must be left out. Logo.PNG, with an upper-case extension, is still
            // expected among the images.
            File.WriteAllText(Path.Combine(folder.FullName, "notes.txt"), "not an image");

            var images = new ResourceDirectory("Logos", folder).GetResources().OrderBy(x => x.Name).ToArray();

            // The names are sorted again ordinally, so the expected order does not depend on the
            // comparer the earlier OrderBy used.
            Assert.Equal(["Logo.PNG", "copy.jpg"], images.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
            // The same bytes under two names are one image.
            Assert.True(images[0].Equals(images[1]));
            // A folder that does not exist yields an empty list rather than an exception.
            Assert.Empty(new ResourceDirectory("Gone", new DirectoryInfo(Path.Combine(folder.FullName, "gone"))).GetResources());
        }
        finally
        {
            folder.Delete(true);
        }
    }
}
