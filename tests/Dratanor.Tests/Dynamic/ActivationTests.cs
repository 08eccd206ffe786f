/*
 * Builds components from types marked with a Blueprint attribute. An activator built for one type
 * reads its blueprint and its Editable properties. The blueprint library finds the activator by
 * type or by guid and creates instances from it. The tests check names, icons, categories and
 * settings, and that each instance has its own name and settings list. They also check that types
 * without a blueprint, or of another kind, get no activator, and how deletion runs once after
 * clean-up.
 */
using Dratanor.Dynamic;
using Dratanor.Dynamic.Activation;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Collections.Mutation;
using Dratanor.Library.Meta;
using Xunit;

namespace Dratanor.Tests.Dynamic;

/// <summary>
/// Components made from their blueprints: the blueprint library finds the activator of a type,
/// which reads the blueprint and the editable settings of the type and creates its instances.
/// </summary>
public sealed class ActivationTests
{
    /// <summary>
    /// The guid that the library looks the Gauge blueprint up by.
    /// </summary>
    private const string c_gaugeGuid = "6f1c2a3e-0b7d-4a59-9c1e-2d3f4a5b6c7d";

    [Blueprint(c_gaugeGuid, "Gauge", Category = "Charts", Icon = AbstractIcons.DataDimensionIndex)]
    public sealed class Gauge(IBlueprintMetaData blueprintMetaData) : Activatee(blueprintMetaData)
    {
        /// <summary>
        /// Counts calls to CleanUpBeforeDelete, so the deletion test can see whether the clean-up
        /// ran before Deleted was raised.
        /// </summary>
        public int CleanUps { get; private set; }

        /// <summary>
        /// Sort index 2 is how the first test finds this setting and reads its default of 100.
        /// </summary>
        [Editable(2, "Maximum")]
        public double Maximum { get; set; } = 100;

        /// <summary>
        /// No display name is given here; the settings list still shows this property as "Minimum".
        /// </summary>
        [Editable(1)]
        public double Minimum { get; set; }

        /// <summary>
        /// Has no Editable attribute, so it stays out of the instance's Properties.
        /// </summary>
        public string NotEditable { get; set; } = "";

        protected override void CleanUpBeforeDelete() => CleanUps++;
    }

    /// <summary>
    /// Lacks a Blueprint attribute, so building an activator for it throws
    /// InvalidOperationException.
    /// </summary>
    public sealed class Undescribed(IBlueprintMetaData blueprintMetaData) : Activatee(blueprintMetaData);

    private sealed class ComponentActivator(Type type) : Activator<Activatee>(type);

    [Fact]
    public void A_component_is_created_from_its_blueprint_with_its_name_icon_and_editable_settings()
    {
        var library = new BlueprintLibrary<ComponentActivator, Activatee>([new ComponentActivator(typeof(Gauge))]);

        var gauge = library.CreateInstance<Gauge>();

        Assert.Equal("Gauge", gauge.MetaData.Name.Value);
        Assert.Equal(AbstractIcons.DataDimensionIndex, gauge.MetaData.Icon.Value);
        // Sorted by name because the test fixes only which settings are present, not their order
        // in Properties.
        Assert.Equal(["Maximum", "Minimum"], gauge.Properties.OrderBy(p => p.Name).Select(p => p.Name));
        Assert.Equal(100d, gauge.Properties.Single(p => p.SortIndex == 2).GetValue(gauge));
        var blueprint = library.GetByGuid(Guid.Parse(c_gaugeGuid)).MetaData;
        Assert.Equal("Charts", blueprint.Category);
        // Only the registered Gauge guid is known to the library.
        Assert.False(library.ContainsGuid(Guid.Empty));
    }

    [Fact]
    public void Each_instance_has_its_own_name_and_its_own_copy_of_the_settings_list()
    {
        var activator = new ComponentActivator(typeof(Gauge));
        var first = activator.CreateInstance();
        var second = activator.CreateInstance();

        first.MetaData.Name.Custom = "Speed";
        // Changing the first instance's name and a slot of its list must leave the second
        // instance's name and list untouched.
        first.Properties[0] = null;

        Assert.Equal("Speed", first.MetaData.Name.Value);
        Assert.Equal("Gauge", second.MetaData.Name.Value);
        Assert.All(second.Properties, Assert.NotNull);
    }

    [Fact]
    public void A_type_without_a_blueprint_or_of_another_kind_has_no_activator()
    {
        Assert.Throws<InvalidOperationException>(() => new ComponentActivator(typeof(Undescribed)));
        // string is not an Activatee, so the activator refuses it with ArgumentException.
        Assert.Throws<ArgumentException>(() => new ComponentActivator(typeof(string)));
    }

    [Fact]
    public void A_component_is_deleted_once_after_its_clean_up()
    {
        var gauge = new BlueprintLibrary<ComponentActivator, Activatee>([new ComponentActivator(typeof(Gauge))]).CreateInstance<Gauge>();
        IDeletable deletable = gauge;
        var cleanUpsSeen = new List<int>();
        // Subscribed with weak false so the lambda stays alive. The handler records CleanUps at
        // the moment Deleted is raised, so a recorded 1 shows the clean-up ran once and before the
        // event.
        deletable.Deleted.Add((_, _) => cleanUpsSeen.Add(gauge.CleanUps), weak: false);

        deletable.Delete();

        Assert.Equal([1], cleanUpsSeen);
        // A second Delete throws instead of cleaning up or raising again.
        Assert.Throws<InvalidOperationException>(() => deletable.Delete());
    }
}
