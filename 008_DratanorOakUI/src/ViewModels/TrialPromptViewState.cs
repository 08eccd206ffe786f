/*
 * Trial prompt states in personal, business admin and business member variants, each current,
 * expiring soon or expired, plus a downgrade explanation.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum TrialPromptViewState
    {
        Personal,
        PersonalExpiresSoon,
        PersonalExpired,
        BusinessAdmin,
        BusinessAdminExpiresSoon,
        BusinessAdminExpired,
        BusinessMember,
        BusinessMemberExpiresSoon,
        BusinessMemberExpired,

        ExplainDowngrade,
    }
}
