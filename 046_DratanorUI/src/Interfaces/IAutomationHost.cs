namespace Dratanor.UI.Interfaces
{
    /// <summary>
    /// A control that gives UI Automation a name of its own, independent of its content.
    /// </summary>
    public interface IAutomationHost
    {
        string AutomationName { get; }
    }
}
