/*
 * Describes a local folder as a template source with a location, display name and permissions, and
 * derives its crate key from the location path. The serializer keeps the current members under ids
 * 1 to 3. Migrate turns a single older string stored at id 0 into both the location and the name,
 * and defaults permissions to Full.
 */
namespace Dratanor.Oak.Core.Templates;

using System.IO;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Serialization.Composites;

public sealed class LocalFolderTemplateSource : ITemplateSource
{
	public LocalFolderTemplateSource(IFilePath location, string name, TemplateSourcePermission permissions)
	{
		this.Location    = location;
		this.Name        = name;
		this.Permissions = permissions;
	}

	/// <summary>
	/// A new key is built on each read, and Create throws if the path is null or whitespace.
	/// </summary>
	public ICrateKey                 CrateKey                => LocalCrateKey.Create(this.Location.Path);
	public IFilePath                 Location                { get; }
	public string                    Name                    { get; }
	public TemplateSourcePermission  Permissions             { get; }
	public string                    TemplateOwnerId         => "Local";

	public sealed class Serializer : CompositeSerializer<LocalFolderTemplateSource>
	{
		protected override void Configure()
		{
			base.SkipConstructor = true;
			base.RegisterMigration<string>(0);
			base.RegisterMember<TemplateSourcePermission>(1, "Permissions");
			base.RegisterMember<IFilePath>(2, "Location");
			base.RegisterMember<string>(3, "Name");
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Data that has no id 1 loads with full permissions.
			message.SetMigrationDefaultValue(1, TemplateSourcePermission.Full);
			message.Migrate<string, IFilePath>(0, 2, static x => new AbsoluteFilePath(x));
			// For example, "C:\Templates\Sales" gives the name "Sales". A string that
			// DirectoryInfo cannot parse throws, and the catch falls back to "Folder".
			message.Migrate<string, string>(0, 3, static x =>
			{
				try
				{
					return new DirectoryInfo(x).Name;
				}
				catch
				{
					return "Folder";
				}
			});
		}
	}
}
