using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>Required properties for basic label editing.</summary>
public sealed record LabelInfo(Text Content, LabelEditTextStyle TextStyle, LabelBoundary Boundary, TextEditorOverrides Overrides, LocalizationInfo LocalizationInfo);
