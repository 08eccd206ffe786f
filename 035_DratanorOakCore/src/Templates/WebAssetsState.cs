/*
 * Three email states: NoEmail, EmailVerified and EmailNotVerified.
 */
namespace Dratanor.Oak.Core.Templates;

public enum WebAssetsState
{
    NoEmail,
    EmailVerified,
    EmailNotVerified,
}
