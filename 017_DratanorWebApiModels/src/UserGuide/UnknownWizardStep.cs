/*
 * Wizard step with no fields: every instance equals every other, and all hash to 0, unlike the
 * seeded steps that carry text.
 */
#nullable enable annotations
using System.CodeDom.Compiler;
using System.Text.Json;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class UnknownWizardStep : IWizardStep
    {
        public override bool Equals(object? obj) => obj is UnknownWizardStep;
        public override int GetHashCode() => 0;
    }
}
