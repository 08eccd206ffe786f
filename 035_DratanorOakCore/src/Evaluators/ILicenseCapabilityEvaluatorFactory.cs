using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Evaluators;

public interface ILicenseCapabilityEvaluatorFactory
{
    ICommandEvaluator Create(LicenseCapability licenseCapability);
}
