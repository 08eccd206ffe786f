/// <summary>
/// Supplies the agenda font size as a nullable double, so the value can be absent.
/// </summary>
public interface IAgendaPreferenceConfiguration
{
    double? AgendaFontSize { get; }
}
