/*
 * Immutable record of a persistent grant with an email address, fingerprint, key and name, and
 * each one must be non-null. Under either JSON library it is serialized through the converter
 * class named in its attribute. Equality and hashing cover all four strings, compared ordinally.
 */
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using System;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  [global::Newtonsoft.Json.JsonConverter(typeof(PersistentGrantResultConverterNS))]
  [System.Text.Json.Serialization.JsonConverter(typeof(PersistentGrantResultConverter))]
  public class PersistentGrantResult
  {
    public PersistentGrantResult(string emailAddress, string fingerprint, string key, string name)
    {
      // The arguments are checked in order, so when several are null the exception names the
      // first, e.g. emailAddress before key. A partly built object is never returned.
      EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
      Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
      Key = key ?? throw new ArgumentNullException(nameof(key));
      Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public string EmailAddress { get; }

    public string Fingerprint { get; }

    public string Key { get; }

    public string Name { get; }

    public override bool Equals(object obj)
    {
      return obj is PersistentGrantResult result &&
             EmailAddress == result.EmailAddress &&
             Fingerprint == result.Fingerprint &&
             Key == result.Key &&
             Name == result.Name;
    }

    public override int GetHashCode()
    {
      // Because the constructor rejects null, every string here is non-null and the comparer's
      // null handling never comes into play.
      int hashCode = -119125846;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(EmailAddress);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Fingerprint);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
      return hashCode;
    }
  }
}
