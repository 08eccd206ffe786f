/*
 * Wraps resource data together with an app version for serialization; its serializer upgrades a
 * legacy System.Version in slot 0 into the AppVersion stored in slot 2.
 */
using System;
using Dratanor.Library.Serializable.Migrators;

namespace Dratanor.Oak.Core.IO;

public class ResourceDataPackage
{
    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<ResourceDataPackage>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            
            RegisterMigration<Version>(0);
            RegisterMember   <IResourceData        >(1, "ResourceData");
            RegisterMember   <AppVersion           >(2, "Version"    );
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // The legacy Version read from slot 0 is converted with ToAppVersion and written to
            // slot 2, so old files still populate the Version property.
            message.Migrate<Version, AppVersion>(
                                    0,
                                    2,
                                    x => x.ToAppVersion());
        }
    }

    /// <summary>
    /// The barrier argument becomes the Version property; neither argument is checked.
    /// </summary>
    public ResourceDataPackage(IResourceData resourceData, AppVersion barrier)
    {
        ResourceData   = resourceData;
        Version        = barrier;
    }

    public AppVersion       Version     { get; }
    public IResourceData    ResourceData       { get; }
}
