/*
 * Shared single template source called Ark, paired with the shared ArkCrateKey; its owner id is
 * also "Ark" and it grants no permissions.
 */
namespace Dratanor.Oak.Core.Templates
{
    public sealed class ArkTemplateSource : ITemplateSource
    {
        public static ArkTemplateSource Instance { get; } = new ArkTemplateSource();

        private ArkTemplateSource()
        {
        }

        public ICrateKey CrateKey => ArkCrateKey.Instance;

        public string Name => "Ark";

        public TemplateSourcePermission Permissions => TemplateSourcePermission.None;

        public string TemplateOwnerId => "Ark";
    }
}
