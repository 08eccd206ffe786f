/*
 * Builds the exceptions raised for view and view model factory errors, duplicate keys, a missing
 * modifier id and a missing serialization type model. Each public method fills one of the message
 * templates above with string.Format and wraps the result in an ArgumentException, except
 * TypeModelNotPresent, which produces an InvalidOperationException. The methods return the
 * exception without throwing it, and the return type is Exception, so the concrete type stays an
 * internal detail.
 */
using Alt = Dratanor.Library;

namespace Dratanor.Oak.Core;

/// <summary>
/// Common exceptions.
/// </summary>
static class ExceptionBuilder
{
    private const string ex_DefaultViewFactory_CouldNotResolveType = "Could not find a resolution for type {0}. Did you forget to register it?";
    private const string ex_DefaultViewFactory_TypeIsAlreadyRegistered = "The type {0} has already been registered.";
    private const string ex_DefaultViewFactory_ViewFactoryIsFrozen = "A view has already been resolved, so the factory is frozen. All registrations must occur before any views are resolved.";
    private const string ex_DefaultViewFactory_ViewUnexpectedType = "The created view was not of the expected type. Expected type was '{0}', but actual type was '{1}'.";
    private const string ex_DefaultViewModelFactory_ViewModelFactoryIsFrozen = "A view model has already been resolved, so the factory is frozen. All registrations must occur before any views are resolved.";
    private const string ex_DefaultViewModelFactory_ViewModelUnexpectedType = "The created view model was not of the expected type. Expected type was '{0}', but actual type was '{1}'.";
    private const string ex_KeyMustBeUnique = "The key {0} was already present in the collection";
    private const string ex_Modifier_IdAttributeNotDefined = "The required id attribute was not defined on the modifier.";
    private const string ex_SerializationService_TypeModelNotPresent = "Could not complete the serialization/deserialization because the runtime type model was not set in the type {0}.";

    internal static ArgumentException _Argument(string error) => new(error);
    /// <summary>
    /// The parameter name goes nowhere, so the resulting exception's ParamName stays null.
    /// </summary>
    internal static ArgumentException _Argument(string paramName, string error) => new(error); // paramName is discarded, per design
    internal static ArgumentException _Argument(string error, Exception innerException) => new(error, innerException);
    /// <summary>
    /// The argument order here is parameter name first, then message, which matches the
    /// ArgumentOutOfRangeException constructor.
    /// </summary>
    internal static ArgumentOutOfRangeException _ArgumentOutOfRange(string paramName, string msg) => new(paramName, msg);

    private static InvalidOperationException _InvalidOperation(string error) => new(error);

    /// <summary>
    /// With no args, string.Format returns the template unchanged, provided it holds no braces. The
    /// templates used without arguments have no placeholders, so they pass through as written.
    /// </summary>
    private static string ExpandString(string exceptionString, params object[] args) => string.Format(exceptionString, args);

    #region General

    /// <summary>
    /// The type is formatted through Type.ToString, so a string type yields "Could not find a
    /// resolution for type System.String. Did you forget to register it?".
    /// </summary>
    public static Exception CouldNotResolveType(Type type) => _Argument(ExpandString(ex_DefaultViewFactory_CouldNotResolveType, type));

    public static Exception KeyMustBeUnique(string key) => _Argument(ExpandString(ex_KeyMustBeUnique, key));

    public static Exception Modifier_IdAttributeNotDefined() => _Argument(ExpandString(ex_Modifier_IdAttributeNotDefined));

    public static Exception TypeIsAlreadyRegistered(Type type) => _Argument(ExpandString(ex_DefaultViewFactory_TypeIsAlreadyRegistered, type));

    /// <summary>
    /// Type.FullName is null for generic type parameters, so the short Name is used then.
    /// </summary>
    public static Exception TypeModelNotPresent(Type type) => _InvalidOperation(ExpandString(ex_SerializationService_TypeModelNotPresent, type.FullName ?? type.Name));

    public static Exception ViewFactoryIsFrozen() => _Argument(ExpandString(ex_DefaultViewFactory_ViewFactoryIsFrozen));

    public static Exception ViewModelFactoryIsFrozen() => _Argument(ExpandString(ex_DefaultViewModelFactory_ViewModelFactoryIsFrozen));

    /// <summary>
    /// Expected goes into {0} and actual into {1}, so swapping the arguments reverses the message.
    /// </summary>
    public static Exception ViewModelUnexpectedType(Type expectedType, Type actualType) => _Argument(ExpandString(ex_DefaultViewModelFactory_ViewModelUnexpectedType, expectedType, actualType));

    public static Exception ViewUnexpectedType(Type expectedType, Type actualType) => _Argument(ExpandString(ex_DefaultViewFactory_ViewUnexpectedType, expectedType, actualType));
    #endregion
}
