/*
 * Describes a business trial unit from the admin side: expiry, organization name, an immutable
 * list of member strings and a member overflow count. Equality compares the members in order, so
 * the same names in another order make a different value.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models
{
  public class BusinessTrialAdminLicenseUnitInformation : ILicenseUnitInformation
  {
    public BusinessTrialAdminLicenseUnitInformation(System.DateTime expires, string organizationName, ImmutableArray<string> members, int memberOverflow)
    {
      this.Expires = expires;
      this.OrganizationName = organizationName;
      this.Members = members;
      this.MemberOverflow = memberOverflow;
    }

    public System.DateTime Expires { get; }

    public int MemberOverflow { get; }

    public ImmutableArray<string> Members { get; }

    public string OrganizationName { get; }

    public override bool Equals(object? obj)
    {
      if (obj is not BusinessTrialAdminLicenseUnitInformation l)
      {
        return false;
      }
      return this.Expires == l.Expires &&
             this.MemberOverflow == l.MemberOverflow &&
             this.Members.SequenceEqual(l.Members) &&
             this.OrganizationName == l.OrganizationName;
    }

    public override int GetHashCode()
    {
      var hashCode = 776187293;
      hashCode = hashCode * -1521134295 + this.Expires.GetHashCode();
      hashCode = hashCode * -1521134295 + this.MemberOverflow.GetHashCode();
      // A default ImmutableArray contributes 0 rather than being enumerated. Otherwise members are
      // folded from seed 17 as h*31 plus each string's hash; for example, one member m gives 17*31
      // + hash(m) = 527 + hash(m).
      hashCode = hashCode * -1521134295 + (this.Members.IsDefault ? 0 : this.Members.Aggregate(17, (h, m) => h * 31 + EqualityComparer<string>.Default.GetHashCode(m)));
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.OrganizationName);
      return hashCode;
    }
  }
}
