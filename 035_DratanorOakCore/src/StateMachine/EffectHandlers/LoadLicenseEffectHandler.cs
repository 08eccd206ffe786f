/*
 * Handles a licence load in three steps: it reads the stored licence from the environment, asks
 * the installer service for the update metadata of the effect's current version, and then asks for
 * any recorded update failure. All three results, together with the licence verification service,
 * go into one LoadResultLicenseMessage. Nothing is caught, so an exception from any step leaves
 * the pipe without a message.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Environment;
using ILicenseVerification = Dratanor.Licensing.ILicenseVerification;
using IInstallerService = Dratanor.Oak.Core.Services.IInstallerService;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Reads the licence stored for this machine together with what the installer recorded about the
/// last update; the result message verifies the stored licence's signature.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<LoadLicenseEffect>), false, "IApplicationStateEffectHandler")]
public sealed class LoadLicenseEffectHandler : IApplicationStateEffectHandler<LoadLicenseEffect>
{
    private readonly IEnvironment _environment;
    private readonly IInstallerService _installerService;
    private readonly ILicenseVerification _licenseVerification;

    public LoadLicenseEffectHandler(IEnvironment environment, IInstallerService installerService, ILicenseVerification licenseVerification)
    {
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
        _installerService = installerService ?? throw new ArgumentNullException(nameof(installerService));
        _licenseVerification = licenseVerification ?? throw new ArgumentNullException(nameof(licenseVerification));
    }

    public async Task Handle(LoadLicenseEffect effect, Action<IApplicationMessage> messagePipe)
    {
        // The stored licence is read synchronously before either await, and the two installer
        // reads then run one after the other, not in parallel.
        var data = _environment.GetStoredLicense();
        var updateMeta = await _installerService.LoadMetaData(effect.CurrentVersion);
        var updateFailure = await _installerService.LoadUpdateFailure();
        // The verification service is handed to the message rather than applied here, so no
        // verification runs inside this handler.
        messagePipe(new LoadResultLicenseMessage(data, updateMeta, updateFailure, _licenseVerification));
    }
}
