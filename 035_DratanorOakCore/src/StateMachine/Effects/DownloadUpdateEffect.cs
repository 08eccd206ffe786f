/*
 * Effect carrying the update to download. The messages return it after switching the version state
 * to downloading.
 */
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

public sealed class DownloadUpdateEffect : IApplicationEffect
{
    public DownloadUpdateEffect(UpdateVersionInformation information)
    {
        Information = information;
    }

    public UpdateVersionInformation Information { get; }
}
