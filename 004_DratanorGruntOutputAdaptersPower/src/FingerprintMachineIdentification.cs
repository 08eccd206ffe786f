/*
 * Supplies a machine identifier that is generated once, at construction, from the Version4
 * fingerprint.
 */
using Dratanor.Licensing;
using Dratanor.PowerPoint.Augmentation.Services;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class FingerprintMachineIdentification : IMachineIdentification
    {
        public FingerprintMachineIdentification()
        {
            Identifier = Identifier.Generate(MachineIdentification.Version4.Fingerprint);
        }

        public Identifier Identifier { get; }
    }
}
