using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.UserGuide
{
    /// <summary>
    /// One step of a wizard.
    /// </summary>
    [global::Newtonsoft.Json.JsonConverter(typeof(UserGuideWizardStepConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideWizardStepConverter))]
    public interface IWizardStep
    {
    }
}
