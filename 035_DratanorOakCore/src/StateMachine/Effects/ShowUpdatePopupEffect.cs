/*
 * A data-free marker effect that ShowUpdateDialogMessage returns.
 */
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Effects
{
    public sealed class ShowUpdatePopupEffect : IApplicationEffect
    {
    }
}
