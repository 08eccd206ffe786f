/*
 * Keeps the application's on/off runtime switches, the default culture, the quick-access culture
 * list and the logo sources, and persists each one in a key-value store under a "setting" prefix.
 * The constructor only sets defaults. Preload must run first to read stored values, and after
 * loading it announces every switch on Changes. The setters write to the store, log any failure,
 * and still update memory and notify subscribers. The culture lists and logo sources are stored as
 * ';'-separated strings and published through BehaviorSubjects, so a new subscriber gets the
 * latest value at once.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Data.Localization;
using Dratanor.Library;
using Dratanor.Logging;
using Dratanor.Oak.Core.Environment;

namespace Dratanor.Oak.Core.Configuration;

public sealed class RuntimeConfiguration : IRuntimeConfiguration, IRuntimeConfigurationSource, IPreloadable
{
    private const string c_defaultCultureKey = "DefaultCulture";
    private const string c_logoSourceKey = "LogoSource";
    private const string c_quickAccessCulturesKey = "QuickAccessCultures";
    private readonly ImmutableArray<RuntimeSwitch> _definitions;
    private readonly IKeyValueStore _keyValueStore;
    /// <summary>
    /// A plain Subject replays nothing, so IsEnabledObservable puts the current value in front of
    /// it.
    /// </summary>
    private readonly Subject<RuntimeSwitchState> _changes = new();
    private BehaviorSubject<CultureInfo> _defaultCultureSource;
    private BehaviorSubject<ImmutableArray<ILogoSourceDefinition>> _logoSource;
    private BehaviorSubject<ImmutableArray<CultureInfo>> _quickAccessCultures;
    /// <summary>
    /// Replaced as a whole on every change, so a reader always sees one complete snapshot. It stays
    /// empty until Preload, so IsEnabled returns null before then.
    /// </summary>
    private ImmutableDictionary<string, bool> _values = ImmutableDictionary<string, bool>.Empty;

    public RuntimeConfiguration(IKeyValueStore keyValueStore)
    {
        _keyValueStore = keyValueStore ?? throw new ArgumentNullException(nameof(keyValueStore));
        _definitions = Switches().ToImmutableArray();
        _logoSource = new BehaviorSubject<ImmutableArray<ILogoSourceDefinition>>(ImmutableArray<ILogoSourceDefinition>.Empty);
        DefaultCulture = CultureInfoProvider.Get(CultureInfo.CurrentCulture.Name);
        _defaultCultureSource = new BehaviorSubject<CultureInfo>(DefaultCulture);
        _quickAccessCultures = new BehaviorSubject<ImmutableArray<CultureInfo>>(ImmutableArray<CultureInfo>.Empty);
    }

    public IObservable<RuntimeSwitchState> Changes => _changes;

    public CultureInfo DefaultCulture { get; private set; }

    private void LoadCulture()
    {
        // The stored culture is applied only when present. Otherwise the culture set in the
        // constructor stays.
        var def = _keyValueStore.Get(StorageKey(c_defaultCultureKey));
        string? allCultures;

        if (def is not null)
        {
            var defaultCulture = CultureInfoProvider.Get(def);

            DefaultCulture = defaultCulture;
            _defaultCultureSource.OnNext(defaultCulture);
        }

        allCultures = _keyValueStore.Get(StorageKey(c_quickAccessCulturesKey));
        ImmutableArray<CultureInfo> allCultureValues;

        if (allCultures is not null)
        {
            // A stored empty string gives an empty list, not the fallback, because the single
            // empty piece from Split is skipped.
            allCultureValues = QuickAccessCulturesFromString(allCultures);
        }
        else
        {
            allCultureValues = ImmutableArray.Create(new CultureInfo("nb-no", false), new CultureInfo("en-us", false), new CultureInfo("en-gb", false), new CultureInfo("de-de", false));
        }

        _quickAccessCultures.OnNext(allCultureValues);
    }

    private void LoadLogoSources()
    {
        var source = _keyValueStore.Get(StorageKey(c_logoSourceKey));
        ImmutableArray<ILogoSourceDefinition> logos;

        if (source is null)
        {
            logos = ImmutableArray.Create<ILogoSourceDefinition>(CloudLogoSourceDefinition.Create(isEnabled: true));
        }
        else
        {
            // Entries are written as "Caption|True;". For example, "Cloud|True;Intranet|False;"
            // gives an enabled cloud source and a disabled custom source named "Intranet".
            logos = LogoSourceDefinitionsFromString(source);

            // A cloud entry is always present after loading. If none was stored, an enabled one is
            // added at the end.
            if (!logos.Any(x => x is CloudLogoSourceDefinition) || logos.IsEmpty)
            {
                logos = logos.Add(CloudLogoSourceDefinition.Create(isEnabled: true));
            }
        }

        _logoSource.OnNext(logos);
    }

    private void Load()
    {
        var builder = ImmutableDictionary.CreateBuilder<string, bool>();

        foreach (var definition in _definitions)
        {
            // A switch that is missing from the store, or whose read throws, falls back to its
            // declared default.
            builder[definition.Key] = LoadSwitch(definition.Key) ?? definition.DefaultValue;
        }

        _values = builder.ToImmutable();
        // Logo sources load before cultures. Neither depends on the switch values just built.
        LoadLogoSources();
        LoadCulture();
    }

    private bool? LoadSwitch(string key)
    {
        try
        {
            return _keyValueStore.GetBool(StorageKey(key));
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        return null;
    }

    private ImmutableArray<ILogoSourceDefinition> LogoSourceDefinitionsFromString(string str)
    {
        var logoSourceBuilder = ImmutableArray.CreateBuilder<ILogoSourceDefinition>();

        try
        {
            var logoSourceDefinitions = str.Split(';');

            foreach (var def in logoSourceDefinitions)
            {
                if (!string.IsNullOrEmpty(def))
                {
                    var lDef = def.Split('|');

                    // Entries that do not contain exactly one '|' are skipped silently.
                    if (lDef.Length == 2)
                    {
                        // Because the try wraps the whole loop, a value that bool.Parse rejects
                        // ends parsing there. Entries read before it are kept and the rest are
                        // dropped.
                        var iE = bool.Parse(lDef[1]!);

                        if (lDef[0] == "Cloud")
                        {
                            logoSourceBuilder.Add(CloudLogoSourceDefinition.Create(iE));
                        }
                        else
                        {
                            logoSourceBuilder.Add(CustomLogoSourceDefinition.Create(lDef[0], iE));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        return logoSourceBuilder.ToImmutable();
    }

    private string LogoSourceDefinitionsToString(ImmutableArray<ILogoSourceDefinition> sources)
    {
        var value = new System.Text.StringBuilder();

        foreach (var source in sources)
        {
            value.Append(source.Caption);
            value.Append('|');
            // bool.ToString writes "True" or "False", which bool.Parse reads back when loading.
            value.Append(source.IsEnabled);
            value.Append(';');
        }

        return value.ToString();
    }

    private ImmutableArray<CultureInfo> QuickAccessCulturesFromString(string str)
    {
        var cultureInfoBuilder = ImmutableArray.CreateBuilder<CultureInfo>();

        try
        {
            var cultures = str.Split(';');

            foreach (var culture in cultures)
            {
                if (!string.IsNullOrEmpty(culture))
                {
                    // A culture that CultureInfoProvider.Get rejects ends the loop the same way.
                    // Cultures read before it are kept.
                    cultureInfoBuilder.Add(CultureInfoProvider.Get(culture));
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        return cultureInfoBuilder.ToImmutable();
    }

    private string QuickAccessCulturesToString(ImmutableArray<CultureInfo> cultures)
    {
        var value = new System.Text.StringBuilder();

        foreach (var culture in cultures)
        {
            // CultureInfo.Name gives the canonical form, so a culture built from "nb-no" is stored
            // as "nb-NO;".
            value.Append(culture.Name);
            value.Append(';');
        }

        return value.ToString();
    }

    /// <summary>
    /// For example, "DefaultCulture" becomes the store key "settingDefaultCulture", and a switch
    /// such as "DarkMode" becomes "settingDarkMode".
    /// </summary>
    private string StorageKey(string key) => $"setting{key}";

    /// <summary>
    /// This is the complete set of switches. GetSwitch and SetSwitch throw for any key not listed
    /// here.
    /// </summary>
    private static IEnumerable<RuntimeSwitch> Switches()
    {
        yield return new RuntimeSwitch("BasicFormattingInVisualGrid", defaultValue: true);
        yield return new RuntimeSwitch("PasteFromExcel", defaultValue: true);
        yield return new RuntimeSwitch("DataWarningsInSlide", defaultValue: true);
        yield return new RuntimeSwitch("AutoFetch", defaultValue: true);
        yield return new RuntimeSwitch("SmartSelectionForNativeShapes", defaultValue: true);
        yield return new RuntimeSwitch("VisualPageObjectInsertion", defaultValue: false);
        yield return new RuntimeSwitch("RotationAwareSelectionForNativeShape", defaultValue: false);
        yield return new RuntimeSwitch("NativeFormattingInRibbon", defaultValue: false);
        yield return new RuntimeSwitch("UseProxy", defaultValue: false);
        yield return new RuntimeSwitch("DebugRenderingShowWatermark", defaultValue: false);
        yield return new RuntimeSwitch("DebugRenderingTextOutline", defaultValue: false);
        yield return new RuntimeSwitch("SpellCheck", defaultValue: true);
        yield return new RuntimeSwitch("BreakTemplateConnectionOnInsert", defaultValue: false);
        yield return new RuntimeSwitch("ImportStylesFromExcelOnPaste", defaultValue: false);
        yield return new RuntimeSwitch("WaterfallFlexInsertOverride", defaultValue: true);
        yield return new RuntimeSwitch("CopyFormulasFromExcel", defaultValue: true);
        yield return new RuntimeSwitch("FormulaSpill", defaultValue: true);
        yield return new RuntimeSwitch("DarkMode", defaultValue: true);
        yield return new RuntimeSwitch("AiChatWebSearchEnabled", defaultValue: true);
    }

    public IObservable<CultureInfo> DefaultCultureObservable()
    {
        return _defaultCultureSource.AsObservable();
    }

    public bool GetSwitch(string key)
    {
        var definition = _definitions.FirstOrDefault(x => x.Key == key);

        if (definition is null)
        {
            throw new ArgumentException("Runtime setting keys must be predefined", nameof(key));
        }

        // Before Preload, or for a key absent from the loaded values, this returns the declared
        // default.
        return IsEnabled(key) ?? definition.DefaultValue;
    }

    public IObservable<bool?> IsEnabledObservable(string key)
    {
        return _changes
            .Where(x => x.Switch.Key == key)
            .Select(x => (bool?)x.Value)
            .StartWith(IsEnabled(key));
    }

    public bool? IsEnabled(string flag)
    {
        if (_values.TryGetValue(flag, out var value))
        {
            return value;
        }

        return null;
    }

    public IObservable<ImmutableArray<ILogoSourceDefinition>> LogoSourceObservable()
    {
        return _logoSource.AsObservable();
    }

    public async Task Preload(CancellationToken cancellationToken)
    {
        // Load reads the store synchronously, so it runs on the thread pool.
        await Task.Run(Load, CancellationToken.None);

        foreach (var key in _definitions)
        {
            // Load has set every declared key, so the indexer finds each one. Subscribers receive
            // the loaded values as changes.
            _changes.OnNext(new RuntimeSwitchState(key, _values[key.Key]));
        }
    }

    public IObservable<ImmutableArray<CultureInfo>> QuickAccessCulturesObservable()
    {
        return _quickAccessCultures.AsObservable();
    }

    public void SetDefaultLocale(CultureInfo cultureInfo)
    {
        try
        {
            _keyValueStore.Set(StorageKey(c_defaultCultureKey), cultureInfo.Name);

            // DefaultCulture changes only if the store accepted the value. The observable below is
            // pushed either way, so the two can differ after a failed write.
            DefaultCulture = cultureInfo;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        _defaultCultureSource.OnNext(cultureInfo);
    }

    public void SetLogoSources(ImmutableArray<ILogoSourceDefinition> sources)
    {
        try
        {
            _keyValueStore.Set(StorageKey(c_logoSourceKey), LogoSourceDefinitionsToString(sources));
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        // Sources are published as given. The check that a cloud entry exists happens only when
        // loading.
        _logoSource.OnNext(sources);
    }

    public void SetQuickAccessCultures(ImmutableArray<CultureInfo> cultures)
    {
        try
        {
            _keyValueStore.Set(StorageKey(c_quickAccessCulturesKey), QuickAccessCulturesToString(cultures));
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        _quickAccessCultures.OnNext(cultures);
    }

    public void SetSwitch(string key, bool value)
    {
        var definition = _definitions.FirstOrDefault(x => x.Key == key);

        if (definition is null)
        {
            throw new ArgumentException("Runtime setting keys must be predefined", nameof(key));
        }

        try
        {
            _keyValueStore.Set(StorageKey(key), value);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }

        // The in-memory value and the notification are updated even when the store write failed,
        // so the change lasts only until the next load.
        _values = _values.SetItem(key, value);

        _changes.OnNext(new RuntimeSwitchState(definition, value));
    }
}
