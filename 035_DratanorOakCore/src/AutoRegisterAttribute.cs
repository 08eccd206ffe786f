using System;

/// <summary>
/// Marks a class for the registration source generators: the generated ServiceCollection and
/// SimpleInjector extensions register it under the service type, lifestyle and group named here.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
internal sealed class AutoRegisterAttribute : Attribute
{
    public AutoRegisterAttribute(LifestyleType lifestyle, Type serviceType = null, bool registerAsCollection = false,
                                 string registrationGroup = null, DiagnosticType[] suppressedDiagnostics = null)
    {
        Lifestyle = lifestyle;
        ServiceType = serviceType;
        RegisterAsCollection = registerAsCollection;
        RegistrationGroup = registrationGroup;
        SuppressedDiagnostics = suppressedDiagnostics;
    }

    public LifestyleType Lifestyle { get; }

    /// <summary>
    /// The service the class is registered as; the class itself when none is given.
    /// </summary>
    public Type ServiceType { get; }

    public bool RegisterAsCollection { get; }

    public string RegistrationGroup { get; }

    public DiagnosticType[] SuppressedDiagnostics { get; }
}
