using System.Collections.Immutable;
using System.IO;
using System.Xml.Linq;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// Feature flags read from an XML file whose elements are named after the flags, e.g.
/// &lt;Configuration&gt;&lt;DeveloperTab&gt;true&lt;/DeveloperTab&gt;&lt;/Configuration&gt;. A flag's text that is
/// no boolean is a string setting.
/// </summary>
public sealed class XmlSerializedConfiguration : IFeatureFlagConfiguration
{
    private readonly string _source;
    private readonly ImmutableDictionary<string, string> _values;

    private XmlSerializedConfiguration(string source, ImmutableDictionary<string, string> values)
    {
        _source = source;
        _values = values;
    }

    /// <summary>
    /// A relative path is taken from the program's base directory. A missing or unreadable file
    /// sets no flag; where a flag stands twice, the first one counts.
    /// </summary>
    public static XmlSerializedConfiguration Load(string path)
    {
        var values = ImmutableDictionary.CreateBuilder<string, string>();
        try
        {
            var fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (File.Exists(fullPath))
            {
                foreach (var element in XElement.Load(fullPath).Descendants().Where(x => !x.HasElements))
                {
                    values.TryAdd(element.Name.LocalName, element.Value.Trim());
                }
            }
        }
        catch (Exception)
        {
            values.Clear();
        }

        return new XmlSerializedConfiguration(path, values.ToImmutable());
    }

    public bool? IsEnabled(string key) =>
        _values.TryGetValue(key, out var value) && bool.TryParse(value, out var enabled) ? enabled : null;

    public string? GetString(string key) => _values.GetValueOrDefault(key);

    public IEnumerable<FeatureFlagSource> GetSources() =>
        _values.Keys.Select(x => new FeatureFlagSource(x, IsEnabled(x), _source));
}
