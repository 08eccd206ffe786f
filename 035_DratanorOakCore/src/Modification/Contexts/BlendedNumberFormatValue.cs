/*
 * Layers optional number-format overrides onto an inherited format. ResolveValue asks the chained
 * resolver for the value below this one, and runs BlendFormat on it only when it is a
 * ProxyNumberFormat wrapping a CompositeNumberFormat. BlendFormat applies each supplied setting in
 * a fixed order: decimal symbol, grouping, decimal count, negative display, prefix, then postfix
 * and magnitude. Each step returns a new format built from rewritten section segment lists.
 * Settings left unset keep whatever the inherited format had. The static RemoveCharacters and
 * KeepCharacters helpers filter characters out of text segments for the sign and prefix steps.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public sealed class BlendedNumberFormatValue : ISyntaxPropertyValue<INumberFormat>
  {
    /// <summary>
    /// Every setting is optional: a null or absent value leaves that aspect of the inherited format
    /// as it was.
    /// </summary>
    private readonly int? _decimalCount;
    private readonly Maybe<string> _decimalSymbol;
    private readonly int? _magnitude;
    private readonly NegativeDisplayMode? _negativeDisplay;
    private readonly PropertyOrigin _origin;
    private readonly Maybe<string> _postfix;
    private readonly Maybe<string> _prefix;
    /// <summary>
    /// A present but empty separator switches grouping off in every section instead of setting an
    /// empty group separator.
    /// </summary>
    private readonly Maybe<string> _thousandSeparator;

    public BlendedNumberFormatValue(PropertyOrigin origin,
      Maybe<string> thousandSeparator = default,
      Maybe<string> decimalSymbol = default,
      int? decimalCount = default,
      int? magnitude = default,
      Maybe<string> prefix = default,
      Maybe<string> postfix = default,
      NegativeDisplayMode? negativeDisplay = default)
    {
      _thousandSeparator = thousandSeparator;
      _decimalSymbol = decimalSymbol;
      _decimalCount = decimalCount;
      _magnitude = magnitude;
      _prefix = prefix;
      _postfix = postfix;
      _origin = origin;
      _negativeDisplay = negativeDisplay;
    }

    /// <summary>
    /// Positive and zero sections go through TransformPositive and the negative section through
    /// TransformNegative, so only the negative section ever gets a visible sign; the localization
    /// info is carried over unchanged.
    /// </summary>
    private CompositeNumberFormat DictateNegativeDisplayMode(CompositeNumberFormat sourceFormat, NegativeDisplayMode mode)
    {
      NumberFormatSection TransformPositive(NumberFormatSection section, NegativeDisplayMode e)
      {
        // Parenthesis mode places invisible parentheses around the value; every other mode strips
        // any invisible parentheses already there.
        if (e == NegativeDisplayMode.Parenthesis)
        {
          return AppendToPositive(section);
        }

        return CleanPositive(section);
      }

      // Removes every invisible "(" or ")" text segment and keeps visible ones; the index steps
      // back after a removal so the segment that moved into slot i is still checked.
      NumberFormatSection CleanPositive(NumberFormatSection section)
      {
        var segments = section.Segments;
        for(var i = 0; i < segments.Length; i++)
        {
          var segment = segments[i];
          if(segment is NumberFormatTextSegment textSegment)
          {
            if(!textSegment.IsVisible)
            {
              if(textSegment.Text == "(" || textSegment.Text == ")")
              {
                segments = segments.RemoveAt(i);
                i--;
                continue;
              }
            }
          }
        }

        return section.WithSegments(segments);
      }

      // Stops at the first value or general segment. If an invisible "(" came before it, the
      // section is returned as is; otherwise invisible "(" and ")" are placed around that segment.
      // A section with no value or general segment comes back unchanged.
      NumberFormatSection AppendToPositive(NumberFormatSection section)
      {
        var segments = section.Segments;
        for (var i = 0; i < segments.Length; i++)
        {
          var segment = segments[i];
          if(segment is NumberFormatTextSegment textSegment)
          {
            if(!textSegment.IsVisible)
            {
              if(textSegment.Text == "(")
              {
                return section;
              }    
            }
          }

          if (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment)
          {
            segments = segments.Insert(i, new NumberFormatTextSegment("(", false));
            // After the first insert the value segment sits at i + 1, so i + 2 is directly after
            // it.
            segments = segments.Insert(i + 2, new NumberFormatTextSegment(")", false));
            
            
            return section.WithSegments(segments);
          }
        }

        return section;
      }

      // Strips the sign characters the mode does not use from every text segment. Then, unless a
      // visible text before the value already shows the wanted opening sign, it adds that sign
      // before the first value or general segment, and for Parenthesis also a closing ")" after
      // it. For any mode other than Minus or Parenthesis only the stripping happens. Example in
      // Parenthesis mode: [text "-", value] loses the "-" segment entirely, then becomes [text
      // "(", value, text ")"].
      NumberFormatSection TransformNegative(NumberFormatSection section, NegativeDisplayMode s)
      {
        var charsToRemove = s switch
        {
          NegativeDisplayMode.Minus => new[] { '(', ')' },
          NegativeDisplayMode.Parenthesis => new[] { '-' },
          _ => new[] { '-', '(', ')' },
        };

        // For Minus and Parenthesis this is the opening sign looked for among existing visible
        // text; null turns that check off.
        var prefixSymbolText = s switch
        {
          NegativeDisplayMode.Minus => "-",
          NegativeDisplayMode.Parenthesis => "(",
          _ => null
        };

        // Text placed before the value, merged onto the end of a visible text segment just before
        // it when there is one.
        var postfixSymbolText = s switch
        {
          NegativeDisplayMode.Minus => "-",
          NegativeDisplayMode.Parenthesis => "(",
          _ => string.Empty
        };

        var finalizePostfix = s == NegativeDisplayMode.Parenthesis ? ")" : string.Empty;
        var signAdded = false;
        var segments = section.Segments;
        for (var i = 0; i < segments.Length; i++)
        {
          var segment = segments[i];
          if (segment is NumberFormatTextSegment textSegment)
          {
            // Checked on the text before removal; the looked-for character is never among those
            // removed in the same mode, so this matches what the segment keeps.
            signAdded |= prefixSymbolText != null && textSegment.IsVisible && textSegment.Text.Contains(prefixSymbolText);

            // A true result with a null segment means the text was emptied, so the segment is
            // dropped and the index steps back.
            if (RemoveCharacters(textSegment, charsToRemove, out var lastSegment))
            {
              if (lastSegment == null)
              {
                segments = segments.RemoveAt(i);
                i--;
                continue;
              }
              else
              {
                segments = segments.SetItem(i, lastSegment);
              }
            }
            // Text segments only get filtered here; signs are placed around value segments only.
            continue;
            
          }

          // Once a visible sign has appeared earlier in the section, value segments after it get
          // nothing added.
          if (signAdded)
          {
            continue;
          }

          if (!(segment is NumberFormatValueSegment) && !(segment is NumberFormatGeneralSegment))
          {
            continue;
          }

          if (!string.IsNullOrEmpty(postfixSymbolText))
          {
            if (i > 0)
            {
              if (segments[i - 1] is NumberFormatTextSegment prevSegment && prevSegment.IsVisible)
              {
                var combo = prevSegment.Text + postfixSymbolText;
                segments = segments.SetItem(i - 1, new NumberFormatTextSegment(combo, true));
              }
              else
              {
                segments = segments.Insert(i, new NumberFormatTextSegment(postfixSymbolText, true));
                // Moves past the inserted text so i points at the value segment again.
                i++;
              }
            }
            else
            {
              segments = segments.Insert(i, new NumberFormatTextSegment(postfixSymbolText, true));
              i++;
            }
          }

          if (!string.IsNullOrEmpty(finalizePostfix))
          {
            // The closing text is prepended to a visible text segment right after the value or
            // inserted as a new one; after an insert the index moves past it.
            if (i + 1 < segments.Length)
            {
              if (segments[i + 1] is NumberFormatTextSegment nextSegment && nextSegment.IsVisible)
              {
                var combo = finalizePostfix + nextSegment.Text;
                segments = segments.SetItem(i + 1, new NumberFormatTextSegment(combo, true));
              }
              else
              {
                segments = segments.Insert(i + 1, new NumberFormatTextSegment(finalizePostfix, true));
                i++;
              }
            }
            else
            {
              segments = segments.Insert(i + 1, new NumberFormatTextSegment(finalizePostfix, true));
              i++;
            }
          }
        }

        return section.WithSegments(segments);
      }

      var positive = TransformPositive(sourceFormat.PositiveFormat, mode);
      var negative = TransformNegative(sourceFormat.NegativeFormat, mode);
      // The zero section is optional; when present it gets the same treatment as the positive one.
      if (sourceFormat.ZeroFormat.HasValue)
      {
        var zero = TransformPositive(sourceFormat.ZeroFormat.Value, mode);
        return new CompositeNumberFormat(positive, negative, zero, sourceFormat.LocalizationInfo);
      }

      return new CompositeNumberFormat(positive, negative, sourceFormat.LocalizationInfo);
    }

    /// <summary>
    /// When a scale is given it becomes the section's scale. Without a postfix, a scale of 2 is
    /// also kept paired with a percent segment: percent segments are removed when the current scale
    /// is 2, and one is appended when the new scale is 2. With a postfix, the percent segment is
    /// left to the trimming below.
    /// </summary>
    private NumberFormatSection InjectPostfixAndDictateMagnitude(NumberFormatSection section,
      Maybe<string> postfix,
      int? scale)
    {
      var currentScale = section.Scale;
      var segments = section.Segments;
      if (postfix.HasValue) //find the last significant format part.
      {
        // Trailing segments are dropped until the section ends in a value or general segment or in
        // text containing ")". A trailing percent segment is thus replaced by the postfix, e.g.
        // [value, percent] with postfix " pts" becomes [value, text " pts"].
        while (segments.Length > 0)
        {
          var segment = segments[segments.Length - 1];
          var knownEnd = false;
          if (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment)
          {
            knownEnd = true;
          }

          if (segment is NumberFormatTextSegment textSegment)
          {
            knownEnd |= textSegment.Text.Contains(")");
          }

          if (knownEnd)
          {
            break;
          }

          segments = segments.RemoveAt(segments.Length - 1); //Remove any segment that isn't a numeric or close parenthesis character.
        }

        if (segments.Length > 0 &&
            segments[segments.Length - 1] is NumberFormatTextSegment finalTextSegment && finalTextSegment.IsVisible)
        {
          var combo = finalTextSegment.Text + postfix.Value;
          var newSegment = new NumberFormatTextSegment(combo, true);
          segments = segments.SetItem(segments.Length - 1, newSegment);
        }
        else
        {
          // Also covers a section trimmed to nothing, where the postfix becomes its only segment.
          segments = segments.Insert(segments.Length, new NumberFormatTextSegment(postfix.Value, true));
        }
      }
      
      if (scale.HasValue)
      {
        if(!postfix.HasValue)
        {
          if (currentScale == 2)
          {
            // Walks backwards so removals do not shift indexes still to be visited.
            for(var i = segments.Length - 1; i >= 0;i--)
            {
              if (segments[i] is NumberFormatPercentSegment)
              {
                segments = segments.RemoveAt(i);
              }
            }
          }

          if (scale.Value == 2)
          {
            segments = segments.Add(new NumberFormatPercentSegment());
          }
        }
       
        currentScale = scale.Value;
      }

      return new NumberFormatSection(segments, currentScale, section.UseThousandSeperator);
    }

    /// <summary>
    /// Only text before the first value or general segment is rewritten. Each such segment is
    /// reduced to its "(" and "-" characters and removed if none remain, while a visible " - "
    /// segment is left alone. The prefix then goes in front of a leading visible text segment, or
    /// in a new first segment. Example: [text "$ -", value] with prefix "€" becomes [text "€-",
    /// value].
    /// </summary>
    private NumberFormatSection InjectPrefix(NumberFormatSection section, string prefix)
    {
      var chars = new[] { '(', '-' };
      var segments = section.Segments;
      for (var i = 0; i < segments.Length; i++)
      {
        var segment = segments[i];
        if (segment is NumberFormatValueSegment || segment is NumberFormatGeneralSegment)
        {
          break; // Don't need to remove prefixes past the value segment.
        }

        if (segment is NumberFormatTextSegment textSegment &&
            KeepCharacters(textSegment, chars, out var repltext))
        {
          if (repltext == null)
          {
            segments = segments.RemoveAt(i);
            i--; //reset
          }
          else
          {
            segments = segments.SetItem(i, repltext);
          }
        }
      }

      if (segments.Length > 0 &&
          segments[0] is NumberFormatTextSegment finalTextSegment && finalTextSegment.IsVisible)
      {
        var combo = prefix + finalTextSegment.Text;
        var newSegment = new NumberFormatTextSegment(combo, true);
        segments = segments.SetItem(0, newSegment);
      }
      else
      {
        segments = segments.Insert(0, new NumberFormatTextSegment(prefix, true));
      }

      return section.WithSegments(segments);
    }

    /// <summary>
    /// Any inherited value that is not a ProxyNumberFormat around a CompositeNumberFormat is passed
    /// through unchanged; a blended result is wrapped in a new ProxyNumberFormat.
    /// </summary>
    private INumberFormat ResolveValueCore(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
    {
      var excelFormatWrapper = chainedProperty.ResolveValue(ambientContext, calculations);
      if (excelFormatWrapper is ProxyNumberFormat wrapper)
      {
        if (wrapper.NumberFormat is CompositeNumberFormat excelFormat)
        {
          excelFormat = BlendFormat(excelFormat);
          return new ProxyNumberFormat(excelFormat);
        }
      }

      return excelFormatWrapper;
    }

    /// <summary>
    /// Applies one transform to the positive, the negative and, if present, the zero section,
    /// keeping the localization info.
    /// </summary>
    private CompositeNumberFormat TransformSections(CompositeNumberFormat compositeFormat, Func<NumberFormatSection, NumberFormatSection> transformer)
    {
      var positive = transformer(compositeFormat.PositiveFormat);
      var negative = transformer(compositeFormat.NegativeFormat);
      if (compositeFormat.ZeroFormat.HasValue)
      {
        var zero = transformer(compositeFormat.ZeroFormat.Value);
        return new CompositeNumberFormat(positive, negative, zero, compositeFormat.LocalizationInfo);
      }

      return new CompositeNumberFormat(positive, negative, compositeFormat.LocalizationInfo);
    }

    /// <summary>
    /// Each step works on the previous step's result, so order matters beyond the decimal symbol.
    /// The prefix step runs after the negative display step, keeps the "(" or "-" placed before the
    /// value and puts the prefix in front of them. The postfix step runs last so it appends after
    /// any closing ")".
    /// </summary>
    public CompositeNumberFormat BlendFormat(CompositeNumberFormat excelFormat)
    {
      if (_decimalSymbol.HasValue) //blend the decimal symbol first since dictating the decimal count may strip them away
      {
        excelFormat = excelFormat.WithLocalizationInfo(excelFormat.LocalizationInfo.WithDecimalSeparator(_decimalSymbol.Value));
      }

      if (_thousandSeparator.HasValue)
      {
        // An empty separator turns grouping off and leaves the group separator in the localization
        // info as it was.
        if (string.IsNullOrEmpty(_thousandSeparator.Value))
        {
          excelFormat = TransformSections(excelFormat, s => s.WithUseThousandSeperator(false));
        }
        else
        {
          excelFormat = TransformSections(excelFormat, s => s.WithUseThousandSeperator(true));
          excelFormat = excelFormat.WithLocalizationInfo(excelFormat.LocalizationInfo.WithGroupSeparator(_thousandSeparator.Value));
        }
      }

      if (_decimalCount.HasValue)
      {
        excelFormat = TransformSections(excelFormat, s => s.DictateDecimalCount(_decimalCount.Value));
      }


      if (_negativeDisplay.HasValue)
      {
        excelFormat = DictateNegativeDisplayMode(excelFormat, _negativeDisplay.Value);
      }

      if (_prefix.HasValue)
      {
        excelFormat = TransformSections(excelFormat, s => InjectPrefix(s, _prefix.Value));
      }

      if (_postfix.HasValue || _magnitude.HasValue)
      {
        excelFormat = TransformSections(excelFormat, s => InjectPostfixAndDictateMagnitude(s, _postfix, _magnitude));
      }

      return excelFormat;
    }

    /// <summary>
    /// Pairs the resolved format with this value's origin.
    /// </summary>
    public ITraceableValue<INumberFormat> ResolveValue(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations) =>
      new TraceableValue<INumberFormat>(
        ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);

    /// <summary>
    /// Returns whether any listed character was found. updated holds a visible segment with the
    /// remaining text, or null when nothing changed or nothing remained, so callers must test the
    /// result first. The new segment is visible even when the source was not. Example: "(-)" with
    /// '(' and ')' removed gives "-".
    /// </summary>
    internal static bool RemoveCharacters(NumberFormatTextSegment source, char[] toRemove, out NumberFormatTextSegment updated)
    {
      var changed = false;
      var sb = new StringBuilder();
      foreach (var c in source.Text)
      {
        if (toRemove.Contains(c))
        {
          changed = true;
        }
        else
        {
          sb.Append(c);
        }
      }

      updated = changed && sb.Length > 0 ? new NumberFormatTextSegment(sb.ToString(), true) : null;
      return changed;
    }

    /// <summary>
    /// Mirror of RemoveCharacters: keeps only the listed characters, reports whether anything else
    /// was dropped, and follows the same null rules. A visible " - " segment is reported unchanged
    /// and never filtered.
    /// </summary>
    internal static bool KeepCharacters(NumberFormatTextSegment source, char[] toKeep, out NumberFormatTextSegment updated)
    {
      if(source.IsVisible && source.Text == " - ")
      {
        updated = null;
        return false;
      }

      var changed = false;
      var sb = new StringBuilder();
      foreach (var c in source.Text)
      {
        if (toKeep.Contains(c))
        {
          sb.Append(c);
        }
        else
        {
          changed = true;
        }
      }

      updated = changed && sb.Length > 0 ? new NumberFormatTextSegment(sb.ToString(), true) : null;
      return changed;
    }
  }
}
