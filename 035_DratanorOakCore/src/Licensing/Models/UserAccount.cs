/*
 * Immutable user account with a required email and an optional name and access token held as Maybe
 * values. ToString prints only the email, so LicenseState.ToString never shows the name or token.
 */
using Dratanor.Library.Serializable;
using Dratanor.WebApi.Models;
using System;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Licensing.Models
{
    public sealed class UserAccount
    {
        public UserAccount(string email, Maybe<string> name, Maybe<string> accessToken)
        {
            Email = email ?? throw new ArgumentNullException(nameof(email));
            Name = name;
            AccessToken = accessToken;
        }

        public Maybe<string> AccessToken { get; }
        public string Email { get; }
        public Maybe<string> Name { get; }
   
        public override string ToString()
        {
            return $"[User] {Email}";
        }
    }
}
