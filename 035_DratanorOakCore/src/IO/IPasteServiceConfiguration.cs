namespace Dratanor.Oak.Core.IO;

public interface IPasteServiceConfiguration
{
}
