/*
 * Stateless crate key; the private constructor leaves the shared Instance as the only object.
 */
namespace Dratanor.Oak.Core.Templates
{
    public sealed class ArkCrateKey : ICrateKey
    {
        public static ArkCrateKey Instance { get; } = new ArkCrateKey();

        private ArkCrateKey()
        {
        }
    }
}
