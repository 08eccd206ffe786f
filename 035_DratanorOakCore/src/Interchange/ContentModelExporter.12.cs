/*
 * Converts table modifiers into interchange rule objects: merge, alignment, margin, character
 * style, paragraph style, number format, plain fill, and conditional fill and font color. Each
 * rule export method reads the modifier's ModifierCore and passes its active domains to
 * ExportMode. It passes the include and exclude targets, with the shared RuleExportContext, to
 * ExportRuleTargets. It then maps the modifier's own settings to strings or nullable values. Most
 * settings are written only when their mode is Manual and are left null otherwise, so a rule
 * carries just the explicitly chosen values. Enum values become camelCase strings, each switch
 * with its own fallback for values it does not list.
 */
using System.Collections.Generic;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Tables;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelExporter
{
	/// <summary>
	/// Builds a MergeRule from the modifier's domains, targets, merge mode and direction.
	/// mergeRule2 and mergeRule3 refer to the same object as mergeRule, so assigning Mode and
	/// Direction through them sets those fields on the rule that is returned.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule ExportMergeRule(Dratanor.Oak.Core.Modification.Modifiers.MergeCellModifier merge, RuleExportContext ctx)
	{
		global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule mergeRule = new global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule();
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = merge.ModifierCore;
		mergeRule.FilterDomains = ExportMode(modifierCore.ActiveDomains);
		mergeRule.Include = ExportRuleTargets(modifierCore.Include, ctx);
		mergeRule.Exclude = ExportRuleTargets(modifierCore.Exclude, ctx);
		// Only an alias of mergeRule, not a second rule; the Mode written through it lands on the
		// returned object.
		global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule mergeRule2 = mergeRule;
		Dratanor.Oak.Core.Modification.Modifiers.MergeMode mode = merge.Mode;
		string mode2;
		switch (mode)
		{
		case Dratanor.Oak.Core.Modification.Modifiers.MergeMode.ByTarget:
			mode2 = "byTarget";
			break;
		case Dratanor.Oak.Core.Modification.Modifiers.MergeMode.SimilarValues:
			mode2 = "similarValues";
			break;
		case Dratanor.Oak.Core.Modification.Modifiers.MergeMode.EmptyCells:
			mode2 = "emptyCells";
			break;
		// A mode outside the three listed cases exports as "byTarget", the same string ByTarget
		// produces, so the output always holds one of three strings.
		default:
			mode2 = "byTarget";
			break;
		}
		mergeRule2.Mode = mode2;
		global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule mergeRule3 = mergeRule;
		Dratanor.Oak.Core.Modification.Modifiers.PrimaryMergeDirection direction = merge.Direction;
		string direction2;
		switch (direction)
		{
		case Dratanor.Oak.Core.Modification.Modifiers.PrimaryMergeDirection.Columns:
			direction2 = "columns";
			break;
		case Dratanor.Oak.Core.Modification.Modifiers.PrimaryMergeDirection.Rows:
			direction2 = "rows";
			break;
		case Dratanor.Oak.Core.Modification.Modifiers.PrimaryMergeDirection.ColumnsThenRows:
			direction2 = "columnsThenRows";
			break;
		case Dratanor.Oak.Core.Modification.Modifiers.PrimaryMergeDirection.RowsThenColumns:
			direction2 = "rowsThenColumns";
			break;
		// A direction outside the four listed cases exports as "rowsThenColumns", matching the
		// RowsThenColumns case.
		default:
			direction2 = "rowsThenColumns";
			break;
		}
		mergeRule3.Direction = direction2;
		return mergeRule;
	}

	/// <summary>
	/// Exports an AlignmentRule whose horizontal and vertical values are set independently. Either
	/// one is null when its setting is not Manual or when its value is not one of the four listed
	/// alignments.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.AlignmentRule ExportAlignmentRule(Dratanor.Oak.Core.Modification.Modifiers.AlignmentModifier alignment, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = alignment.ModifierCore;
		// The mode check comes first, so a non-Manual setting yields null without its Value being
		// read. Manual Center, for example, becomes "center".
		string horizontal = ((alignment.HorizontalAlignment.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (alignment.HorizontalAlignment.Value switch
		{
			Dratanor.Elements.Primitives.HorizontalAlignment.Left => "left", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Center => "center", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Right => "right", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Stretch => "stretch", 
			_ => null, 
		}));
		string vertical = ((alignment.VerticalAlignment.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (alignment.VerticalAlignment.Value switch
		{
			Dratanor.Elements.Primitives.VerticalAlignment.Top => "top", 
			Dratanor.Elements.Primitives.VerticalAlignment.Center => "center", 
			Dratanor.Elements.Primitives.VerticalAlignment.Bottom => "bottom", 
			Dratanor.Elements.Primitives.VerticalAlignment.Stretch => "stretch", 
			_ => null, 
		}));
		global::Grunt.Interchange.V1.ContentModel.Definitions.AlignmentRule alignmentRule = new global::Grunt.Interchange.V1.ContentModel.Definitions.AlignmentRule();
		alignmentRule.FilterDomains = ExportMode(modifierCore.ActiveDomains);
		alignmentRule.Include = ExportRuleTargets(modifierCore.Include, ctx);
		alignmentRule.Exclude = ExportRuleTargets(modifierCore.Exclude, ctx);
		alignmentRule.Horizontal = horizontal;
		alignmentRule.Vertical = vertical;
		return alignmentRule;
	}

	/// <summary>
	/// Exports a MarginRule from the modifier's Thickness. Unlike the other settings in this file,
	/// Margin is read without checking its mode, so Left, Top, Right and Bottom are copied from
	/// Margin.Value in every case.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.MarginRule ExportMarginRule(Dratanor.Oak.Core.Modification.Modifiers.MarginModifier margin, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = margin.ModifierCore;
		Dratanor.Elements.Primitives.Thickness value = margin.Margin.Value;
		global::Grunt.Interchange.V1.ContentModel.Definitions.MarginRule marginRule = new global::Grunt.Interchange.V1.ContentModel.Definitions.MarginRule();
		marginRule.FilterDomains = ExportMode(modifierCore.ActiveDomains);
		marginRule.Include = ExportRuleTargets(modifierCore.Include, ctx);
		marginRule.Exclude = ExportRuleTargets(modifierCore.Exclude, ctx);
		marginRule.Left = value.Left;
		marginRule.Top = value.Top;
		marginRule.Right = value.Right;
		marginRule.Bottom = value.Bottom;
		return marginRule;
	}

	/// <summary>
	/// Exports a CharacterStyleRule. Color, font family and font size are each written only when
	/// their own setting is Manual. The four style flags all depend on the single Style setting.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.CharacterStyleRule ExportCharacterStyleRule(Dratanor.Oak.Core.Modification.Modifiers.CharacterStyleModifier charStyle, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = charStyle.ModifierCore;
		global::Grunt.Interchange.V1.ContentModel.Definitions.RuleColor color = ((charStyle.Color.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? ExportColor(charStyle.Color.Value) : null);
		// The font is written by its InvariantName rather than by the key object itself.
		string fontFamily = ((charStyle.FontKey.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? charStyle.FontKey.Value.InvariantName : null);
		double? fontSize = ((charStyle.FontSize.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? charStyle.FontSize.Value : null);
		// The four flags start as null and stay null unless the Style setting is Manual.
		bool? bold = default(bool?);
		bool? italic = default(bool?);
		bool? underline = default(bool?);
		bool? strikethrough = default(bool?);
		if (charStyle.Style.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual)
		{
			ImmutableFontStyle value = charStyle.Style.Value;
			// Each flag is either true or null, never false, so an unset style stays absent in the
			// rule. A weight of 700 or more counts as bold: 700 gives true, while 600 gives null.
			bold = ((value.Weight.Weight < 700) ? null : true);
			italic = ((value.Style != FontStyles.Italic) ? null : true);
			underline = ((!value.Underline) ? null : true);
			strikethrough = ((!value.Strikethrough) ? null : true);
		}
		global::Grunt.Interchange.V1.ContentModel.Definitions.CharacterStyleRule characterStyleRule = new global::Grunt.Interchange.V1.ContentModel.Definitions.CharacterStyleRule();
		characterStyleRule.FilterDomains = ExportMode(modifierCore.ActiveDomains);
		characterStyleRule.Include = ExportRuleTargets(modifierCore.Include, ctx);
		characterStyleRule.Exclude = ExportRuleTargets(modifierCore.Exclude, ctx);
		characterStyleRule.Color = color;
		characterStyleRule.FontFamily = fontFamily;
		characterStyleRule.FontSize = fontSize;
		characterStyleRule.Bold = bold;
		characterStyleRule.Italic = italic;
		characterStyleRule.Underline = underline;
		characterStyleRule.Strikethrough = strikethrough;
		return characterStyleRule;
	}

	/// <summary>
	/// Exports a ParagraphStyleRule. Every field maps to one paragraph setting and is null unless
	/// that setting is Manual, so a rule can carry any subset of the paragraph properties.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.ParagraphStyleRule ExportParagraphStyleRule(Dratanor.Oak.Core.Modification.Modifiers.ParagraphStyleModifier paragraphStyle, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = paragraphStyle.ModifierCore;
		string alignment = ((paragraphStyle.Alignment.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (paragraphStyle.Alignment.Value switch
		{
			Dratanor.Elements.Primitives.HorizontalAlignment.Left => "left", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Center => "center", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Right => "right", 
			Dratanor.Elements.Primitives.HorizontalAlignment.Stretch => "stretch", 
			_ => null, 
		}));
		// An unlisted bullet style falls back to "bullet", while an unlisted alignment above falls
		// back to null. "ABC" and "abc" are distinct outputs that differ only by case, so
		// consumers must compare them case-sensitively.
		string bulletStyle = ((paragraphStyle.BulletStyle.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (paragraphStyle.BulletStyle.Value switch
		{
			Dratanor.Elements.Primitives.BulletStyle.None => "none", 
			Dratanor.Elements.Primitives.BulletStyle.Bullet => "bullet", 
			Dratanor.Elements.Primitives.BulletStyle.Dash => "dash", 
			Dratanor.Elements.Primitives.BulletStyle.ABC => "ABC", 
			Dratanor.Elements.Primitives.BulletStyle.abc => "abc", 
			Dratanor.Elements.Primitives.BulletStyle.Numeric => "numeric", 
			Dratanor.Elements.Primitives.BulletStyle.Square => "square", 
			_ => "bullet", 
		}));
		bool? wrap = ((paragraphStyle.Wrap.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.Wrap.Value);
		int? listLevel = ((paragraphStyle.ListLevel.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.ListLevel.Value);
		double? paraSpacing = ((paragraphStyle.ParagraphSpacing.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.ParagraphSpacing.Value);
		// LineHeight holds a value with a type hint; only its numeric part is taken here, and the
		// unit is derived separately on the next line.
		double? lineHeight = ((paragraphStyle.LineHeight.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.LineHeight.Value.Value);
		// The unit is null when LineHeight is not Manual, "percent" only for a Percentage hint,
		// and "points" for Length or any other hint. For example, 120 with a Percentage hint
		// exports as LineHeight 120 and unit "percent".
		string lhUnit = ((paragraphStyle.LineHeight.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : ((paragraphStyle.LineHeight.Value.TypeHint == DoubleTypeHint.Length) ? "points" : ((paragraphStyle.LineHeight.Value.TypeHint != DoubleTypeHint.Percentage) ? "points" : "percent")));
		double? leftInd = ((paragraphStyle.LeftIndentation.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.LeftIndentation.Value);
		double? rightInd = ((paragraphStyle.RightIndentation.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.RightIndentation.Value);
		double? firstLineInd = ((paragraphStyle.FirstLineIndentation.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.FirstLineIndentation.Value);
		double? hangingInd = ((paragraphStyle.HangingIndentation.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : paragraphStyle.HangingIndentation.Value);
		return new global::Grunt.Interchange.V1.ContentModel.Definitions.ParagraphStyleRule
		{
			FilterDomains = ExportMode(modifierCore.ActiveDomains),
			Include = ExportRuleTargets(modifierCore.Include, ctx),
			Exclude = ExportRuleTargets(modifierCore.Exclude, ctx),
			Alignment = alignment,
			BulletStyle = bulletStyle,
			Wrap = wrap,
			ListLevel = listLevel,
			ParagraphSpacing = paraSpacing,
			LineHeight = lineHeight,
			LineHeightUnit = lhUnit,
			LeftIndentation = leftInd,
			RightIndentation = rightInd,
			FirstLineIndentation = firstLineInd,
			HangingIndentation = hangingInd
		};
	}

	/// <summary>
	/// Exports a NumberFormatRule from the modifier's NumberFormatSettings container. Each
	/// formatting option is written only when its setting is Manual.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.NumberFormatRule ExportNumberFormatRule(Dratanor.Oak.Core.Modification.Modifiers.NumberFormatModifier numFormat, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = numFormat.ModifierCore;
		Dratanor.Oak.Core.Modification.Modifiers.NumberFormatSettingsContainer settings = numFormat.NumberFormatSettings;
		// The thousand separator's value is unwrapped with GetValueOrDefault before it is stored
		// as a string.
		string thousandSeparator = ((settings.ThousandSeparator.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : settings.ThousandSeparator.Value.GetValueOrDefault());
		string decimalSymbol = ((settings.DecimalSymbol.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? settings.DecimalSymbol.Value : null);
		int? decimalCount = ((settings.DecimalCount.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? settings.DecimalCount.Value : null);
		int? magnitude = ((settings.Magnitude.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual) ? settings.Magnitude.Value : null);
		// Prefix and postfix need both Manual mode and a non-empty value. A Manual empty string
		// therefore exports as null, the same as an unset one.
		string prefix = ((settings.Prefix.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual && !string.IsNullOrEmpty(settings.Prefix.Value)) ? settings.Prefix.Value : null);
		string postfix = ((settings.Postfix.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual && !string.IsNullOrEmpty(settings.Postfix.Value)) ? settings.Postfix.Value : null);
		// A negative display mode outside MinusSign, Parentheses and Absolute exports as null
		// rather than as a default string.
		string negativeDisplay = ((settings.NegativeDisplay.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (settings.NegativeDisplay.Value switch
		{
			NegativeDisplayMode.MinusSign => "minusSign", 
			NegativeDisplayMode.Parentheses => "parentheses", 
			NegativeDisplayMode.Absolute => "absolute", 
			_ => null, 
		}));
		// Zero display follows the same pattern: only Zero, Empty and Dash produce a string, and
		// anything else becomes null.
		string zeroDisplay = ((settings.ZeroDisplay.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual) ? null : (settings.ZeroDisplay.Value switch
		{
			ZeroDisplayMode.Zero => "zero", 
			ZeroDisplayMode.Empty => "empty", 
			ZeroDisplayMode.Dash => "dash", 
			_ => null, 
		}));
		return new global::Grunt.Interchange.V1.ContentModel.Definitions.NumberFormatRule
		{
			FilterDomains = ExportMode(modifierCore.ActiveDomains),
			Include = ExportRuleTargets(modifierCore.Include, ctx),
			Exclude = ExportRuleTargets(modifierCore.Exclude, ctx),
			ThousandSeparator = thousandSeparator,
			DecimalSymbol = decimalSymbol,
			DecimalCount = decimalCount,
			Magnitude = magnitude,
			Prefix = prefix,
			Postfix = postfix,
			NegativeDisplay = negativeDisplay,
			ZeroDisplay = zeroDisplay
		};
	}

	/// <summary>
	/// Maps a table dimension type to its interchange name. "KPI" is written in lowercase as "kpi",
	/// and any unlisted type falls back to "content".
	/// </summary>
	static string MapDimensionType(Dratanor.Oak.Core.Tables.DimensionType dimensionType) => dimensionType switch
	{
		Dratanor.Oak.Core.Tables.DimensionType.Content => "content", 
		Dratanor.Oak.Core.Tables.DimensionType.Header => "header", 
		Dratanor.Oak.Core.Tables.DimensionType.Footer => "footer", 
		Dratanor.Oak.Core.Tables.DimensionType.Status => "status", 
		Dratanor.Oak.Core.Tables.DimensionType.Progress => "progress", 
		Dratanor.Oak.Core.Tables.DimensionType.Category => "category", 
		Dratanor.Oak.Core.Tables.DimensionType.GanttPlotArea => "ganttPlotArea", 
		Dratanor.Oak.Core.Tables.DimensionType.Subheader => "subheader", 
		Dratanor.Oak.Core.Tables.DimensionType.Total => "total", 
		Dratanor.Oak.Core.Tables.DimensionType.SubTotal => "subTotal", 
		Dratanor.Oak.Core.Tables.DimensionType.KPI => "kpi", 
		Dratanor.Oak.Core.Tables.DimensionType.Current => "current", 
		Dratanor.Oak.Core.Tables.DimensionType.Deviation => "deviation", 
		Dratanor.Oak.Core.Tables.DimensionType.Map => "map", 
		_ => "content", 
	};

	/// <summary>
	/// Maps a size setting mode to its interchange name. Any unlisted mode falls back to
	/// "absolute".
	/// </summary>
	static string MapSizeMode(Dratanor.Dynamic.Settings.SizeSettingMode mode) => mode switch
	{
		Dratanor.Dynamic.Settings.SizeSettingMode.Automatic => "automatic", 
		Dratanor.Dynamic.Settings.SizeSettingMode.Absolute => "absolute", 
		Dratanor.Dynamic.Settings.SizeSettingMode.FitToSize => "fitToSize", 
		Dratanor.Dynamic.Settings.SizeSettingMode.FitToContent => "fitToContent", 
		Dratanor.Dynamic.Settings.SizeSettingMode.Relative => "relative", 
		_ => "absolute", 
	};

	/// <summary>
	/// Exports a FillRule. The color is exported whatever its state, and the blending mode is
	/// written only when it differs from the repository's DefaultKey, so a default blend leaves
	/// BlendingMode null.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.FillRule ExportFillRule(Dratanor.Oak.Core.Modification.Modifiers.FillModifier fill, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = fill.ModifierCore;
		return new global::Grunt.Interchange.V1.ContentModel.Definitions.FillRule
		{
			FilterDomains = ExportMode(modifierCore.ActiveDomains),
			Include = ExportRuleTargets(modifierCore.Include, ctx),
			Exclude = ExportRuleTargets(modifierCore.Exclude, ctx),
			Color = ExportColor(fill.Color),
			BlendingMode = ((fill.BlendingModeKey != Dratanor.Oak.Core.OptionProviders.BlendingModesRepository.DefaultKey) ? fill.BlendingModeKey.ToString() : null)
		};
	}

	/// <summary>
	/// Exports a conditional discrete fill. Its conditions come from the modifier's calculated
	/// value, its value source is resolved against ctx.Structure, and its blending mode follows the
	/// same default-key rule as a plain fill.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteRule ExportFillConditionalDiscreteRule(Dratanor.Oak.Core.Modification.Modifiers.FillConditionalDiscreteModifier fillCond, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = fillCond.ModifierCore;
		return new global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteRule
		{
			FilterDomains = ExportMode(modifierCore.ActiveDomains),
			Include = ExportRuleTargets(modifierCore.Include, ctx),
			Exclude = ExportRuleTargets(modifierCore.Exclude, ctx),
			Conditions = ExportFillConditionalDiscreteConditions(fillCond.CalculatedValue),
			ValueSource = ExportValueSource(fillCond.ValueSource, ctx.Structure),
			BlendingMode = ((fillCond.BlendingModeKey != Dratanor.Oak.Core.OptionProviders.BlendingModesRepository.DefaultKey) ? fillCond.BlendingModeKey.ToString() : null)
		};
	}

	/// <summary>
	/// Turns each condition of a color-valued calculated value into a criteria and color pair,
	/// keeping the original order.
	/// </summary>
	static List<global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteCondition> ExportFillConditionalDiscreteConditions(Dratanor.Oak.Core.Modification.Calculation.CalculatedValue<Dratanor.Oak.Core.Theming.IColorPointer> calculatedValue)
	{
		// IsDefaultOrEmpty covers both an uninitialized array and a zero-length one. In either
		// case Conditions is null in the rule rather than an empty list.
		if (calculatedValue.Conditions.IsDefaultOrEmpty)
		{
			return null;
		}
		// The capacity is preset to the condition count, since exactly one entry is added for each
		// condition.
		List<global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteCondition> list = new List<global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteCondition>(calculatedValue.Conditions.Length);
		foreach (CalculatedValueCondition<Dratanor.Oak.Core.Theming.IColorPointer> condition in calculatedValue.Conditions)
		{
			list.Add(new global::Grunt.Interchange.V1.ContentModel.Definitions.FillConditionalDiscreteCondition
			{
				Criteria = ExportCriteria(condition.Criteria),
				Color = ExportColor(condition.Value)
			});
		}
		// The caller receives a list only when at least one condition was exported, and null
		// otherwise.
		return list.Count > 0 ? list : null;
	}

	/// <summary>
	/// Exports a conditional discrete font color rule. It has the same shape as the conditional
	/// fill rule but no blending mode.
	/// </summary>
	static global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteRule ExportFontColorConditionalDiscreteRule(Dratanor.Oak.Core.Modification.Modifiers.FontColorConditionalDiscreteModifier fontColorCond, RuleExportContext ctx)
	{
		Dratanor.Oak.Core.Modification.ModifierCore modifierCore = fontColorCond.ModifierCore;
		return new global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteRule
		{
			FilterDomains = ExportMode(modifierCore.ActiveDomains),
			Include = ExportRuleTargets(modifierCore.Include, ctx),
			Exclude = ExportRuleTargets(modifierCore.Exclude, ctx),
			Conditions = ExportFontColorConditionalDiscreteConditions(fontColorCond.CalculatedValue),
			ValueSource = ExportValueSource(fontColorCond.ValueSource, ctx.Structure)
		};
	}

	/// <summary>
	/// Mirrors the fill condition export but builds font color condition objects. The same null
	/// return applies to a default or empty condition array.
	/// </summary>
	static List<global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteCondition> ExportFontColorConditionalDiscreteConditions(Dratanor.Oak.Core.Modification.Calculation.CalculatedValue<Dratanor.Oak.Core.Theming.IColorPointer> calculatedValue)
	{
		if (calculatedValue.Conditions.IsDefaultOrEmpty)
		{
			return null;
		}
		List<global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteCondition> list = new List<global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteCondition>(calculatedValue.Conditions.Length);
		foreach (CalculatedValueCondition<Dratanor.Oak.Core.Theming.IColorPointer> condition in calculatedValue.Conditions)
		{
			list.Add(new global::Grunt.Interchange.V1.ContentModel.Definitions.FontColorConditionalDiscreteCondition
			{
				Criteria = ExportCriteria(condition.Criteria),
				Color = ExportColor(condition.Value)
			});
		}
		// As with fill conditions, an empty result is reported as null rather than as an empty
		// list.
		return list.Count > 0 ? list : null;
	}
}
