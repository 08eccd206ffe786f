/*
 * Presents a ribbon toggle whose pressed state is a configuration flag named by a caller-supplied
 * key. Id, labels, icon, enabled state and click behavior all come from a wrapped
 * SimpleRibbonButton. The Invalidated stream merges the wrapped button's own invalidations with
 * changes of that flag, so the ribbon refreshes the toggle either way.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
  public sealed class ConfigurationToggleButton : IRibbonToggleButton, IRibbonButton
  {
    private readonly SimpleRibbonButton _button;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Key read by IsPressed and watched by Invalidated; both use this one field, so the refresh
    /// signal always matches the state shown.
    /// </summary>
    private readonly string _key;

    public ConfigurationToggleButton(
      string id,
      string name,
      string key,
      IOfficeAction buttonAction,
      AbstractIcons icon,
      string screenTip,
      string superTip,
      string keyTip,
      IConfiguration configuration)
    {
      _key = key;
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
      // Each flag notification is mapped to Id and its value discarded, so the ribbon learns which
      // control to re-query and reads the state again through IsPressed.
      get => Observable.Merge(_button.Invalidated, _configuration.IsEnabledObservable(_key).Select(_ => Id));
    }

    public bool IsPressed
    {
      get => _configuration.IsEnabled(_key);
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
      // Only forwards to the wrapped button; this class never writes the flag, so IsPressed
      // changes only when the configuration does.
      _button.Click();
    }
  }
}
