/*
 * User identity in which the email is required and the name may be null; ToString shows only the
 * email.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class UserAccount
{
    public UserAccount(string email, string name)
    {
        Email = email ?? throw new ArgumentNullException(nameof(email));
        Name = name;
    }

    public string Email { get; }

    public string Name { get; }

    public override string ToString()
    {
        return $"[User] {Email}";
    }
}
