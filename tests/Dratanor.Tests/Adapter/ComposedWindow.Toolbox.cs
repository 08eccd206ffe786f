using System.Collections.Immutable;
using System.Reflection;
using Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Tests.PowerPoint;
using SimpleInjector;

namespace Dratanor.Tests.Adapter;

internal sealed partial class ComposedWindow
{
    /// <summary>
    /// The toolboxes' view models as the composition registers them, before the window's first service: the view models
    /// as 007's scan registers them (under "IX" and X; the types WPF's assemblies hold back from the plain runtime stay
    /// out), the factory, the session's fonts (none here) and the colour factories as 007 and 004 register them.
    /// </summary>
    public void UseToolboxes()
    {
        Type[] types;
        try { types = typeof(UiDependencyPreloader).Assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types; }
        foreach (var type in types.Where(t => t is { IsClass: true, IsAbstract: false } && typeof(IInjectableViewModel).IsAssignableFrom(t)))
        {
            var face = type.GetInterfaces().FirstOrDefault(i => i.Name == "I" + type.Name);
            if (face != null) Container.Register(face, type, Lifestyle.Transient);
            Container.Register(type, type, Lifestyle.Transient);
        }
        Container.Register<IViewModelFactory, ViewModelFactory>(Lifestyle.Scoped);
        FakeHost.Of(Session).Members["Fonts"] = FakeHost.Create<ISessionFontRepository>(("Fonts", ImmutableArray<SystemFontFamilyReference>.Empty));
        Container.Register<ISessionFontRepository>(() => Container.GetInstance<ISession>().Fonts, Lifestyle.Scoped);
        Container.Register<IColorSwatchSourceFactory>(() => new ColorSwatchSourceFactory(Window, Configuration,
            new PowerPointRecentColorCollection(Host.Window), Get<IThemeColorVariationGenerator>()), Lifestyle.Scoped);
        Container.Register<IColorSchemeResolverFactory, ColorSchemeResolverFactory>(Lifestyle.Scoped);
    }

    /// <summary>
    /// A chart's toolbox as its selection handler (008 <c>ChartObjectSelectionHandler</c>) makes it through the window's
    /// view model factory, over the colour swatches and schemes of the active page.
    /// </summary>
    public IChartObjectToolboxEditorVM ChartToolbox(PageObjectKey key)
    {
        return Get<IViewModelFactory>().Create<IChartObjectToolboxEditorVM>(vm => vm.Set(key, Get<IColorSchemeResolverFactory>().Create(),
            Get<IColorSwatchSourceFactory>().Create(key), Page.Settings.GetFontFamilySource()));
    }
}
