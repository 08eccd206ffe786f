/*
 * Pairs a switch key with the default used when nothing is stored.
 */
namespace Dratanor.Oak.Core.Configuration;

public class RuntimeSwitch
{
    public RuntimeSwitch(string key, bool defaultValue)
    {
        DefaultValue = defaultValue;
        Key = key;
    }

    public bool DefaultValue { get; }

    public string Key { get; }
}
