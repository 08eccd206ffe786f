/*
 * Ribbon toggle whose pressed state mirrors the "SmartSelectionForNativeShapes" configuration
 * flag. Its text, icon, enabled state and click action are taken from a wrapped
 * SimpleRibbonButton.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
  public sealed class MultiSelectionToggleButton : IRibbonToggleButton, IRibbonButton
  {
    private readonly SimpleRibbonButton _button;
    private readonly IConfiguration _configuration;

    public MultiSelectionToggleButton(
      string id,
      string name,
      IOfficeAction buttonAction,
      AbstractIcons icon,
      string screenTip,
      string superTip,
      string keyTip,
      IConfiguration configuration)
    {
      _configuration = configuration;
      _button = new SimpleRibbonButton(id, name, buttonAction, icon, screenTip, superTip, keyTip);
    }

    public bool Enabled
    {
      get => _button.Enabled;
    }

    public AbstractIcons? Icon
    {
      get => _button.Icon;
    }

    public string Id
    {
      get => _button.Id;
    }

    public IObservable<string> Invalidated
    {
      // Flag changes are turned into this button's Id and merged with the wrapped button's
      // invalidations, so the ribbon refreshes the pressed state when the setting flips.
      get => Observable.Merge(_button.Invalidated, _configuration.IsEnabledObservable("SmartSelectionForNativeShapes").Select(_ => Id));
    }

    public bool IsPressed
    {
      // Queried live each time; the key must stay identical to the one observed in Invalidated.
      get => _configuration.IsEnabled("SmartSelectionForNativeShapes");
    }

    public string KeyTip
    {
      get => _button.KeyTip;
    }

    public string Name
    {
      get => _button.Name;
    }
    
    public string ScreenTip
    {
      get => _button.ScreenTip;
    }

    public string SuperTip
    {
      get => _button.SuperTip;
    }

    public void Click()
    {
      // Delegates to the wrapped action; the flag is not modified here.
      _button.Click();
    }
  }
}
