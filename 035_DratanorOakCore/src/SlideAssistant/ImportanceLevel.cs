/*
 * Ranks importance; implicit values 0 to 2 make Low < Medium < High comparable.
 */
namespace Dratanor.Oak.Core.SlideAssistant;

public enum ImportanceLevel
{
    Low,
    Medium,
    High
}
