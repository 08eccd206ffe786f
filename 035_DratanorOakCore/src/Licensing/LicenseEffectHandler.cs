/*
 * Runs license state-machine effects by handing each effect the services that its interface type
 * asks for, then feeds the resulting message back into the state machine. Handle awaits
 * HandleCore, which picks a case by pattern matching on the effect, and passes the returned
 * message to messagePipe. The four services are fixed at construction and shared by every effect
 * this handler runs.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi;
using Dratanor.Oak.Core.Environment;
using System;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Licensing
{
    public sealed class LicenseEffectHandler : IStateMachineEffectHandler<ILicenseState>
    {

        #region Fields
        private readonly IEnvironment _environment;
        private readonly IGlobalUIManager _globalUIManager;
        private readonly ILicenseManager _licenseManager;
        private readonly IWebApiClient _webApiClient;
        #endregion


        #region Constructor
        public LicenseEffectHandler(IWebApiClient webApiClient, IEnvironment environment, IGlobalUIManager globalUIManager, ILicenseManager licenseManager)
        {
            // No null checks are made, so a null service reaches any effect that asks for it.
            _webApiClient = webApiClient;
            _environment = environment;
            _globalUIManager = globalUIManager;
            _licenseManager = licenseManager;
        }
        #endregion
        /// <summary>
        /// Cases are tried top to bottom and the first matching interface wins. An effect that
        /// implements several of these interfaces runs only with the first match's services. Any
        /// other effect throws NotSupportedException.
        /// </summary>
        private Task<ILicenseMessage> HandleCore(IStateMachineEffect effect)
        {
            switch (effect)
            {
                case ILicenseEffect licenseEffect:
                    return licenseEffect.Run();

                case ILicenseEffect<IEnvironment> environmentEffect:
                    return environmentEffect.Run(_environment);

                case ILicenseEffect<IWebApiClient> webApiEffect:
                    return webApiEffect.Run(_webApiClient);

                case ILicenseEffect<IWebApiClient, IEnvironment> webApiEnvironmentEffect:
                    return webApiEnvironmentEffect.Run(_webApiClient, _environment);

                case ILicenseEffect<IGlobalUIManager> globalUiEffect:
                    return globalUiEffect.Run(_globalUIManager);

                case ILicenseEffect<IGlobalUIManager, ILicenseManager> globalUIAndLicenseManagerEffect:
                    return globalUIAndLicenseManagerEffect.Run(_globalUIManager, _licenseManager);

                default:
                    throw new NotSupportedException($"Effect: {effect}");
            }
        }

        /// <summary>
        /// Effects run with the environment, web API client, UI manager and licence manager passed
        /// in at construction; the message an effect answers with goes back through the pipe.
        /// </summary>
        public async Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<ILicenseState>> messagePipe)
        {
            // messagePipe is called only after the effect's task completes successfully. If
            // HandleCore throws or the task faults, the exception comes out of Handle and no
            // message is sent.
            messagePipe(await HandleCore(effect));
        }
    }
}
