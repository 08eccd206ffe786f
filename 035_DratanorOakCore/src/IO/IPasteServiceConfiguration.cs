namespace Dratanor.Oak.Core.IO;

public interface IPasteServiceConfiguration
{
    bool Charts { get; }

    bool ReadSpreadsheetML { get; }
}
