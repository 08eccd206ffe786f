namespace Dratanor.Foundation
{
    public static class Require
    {
        /// <summary>
        /// Returns <paramref name="value"/>, or throws <see cref="ArgumentNullException"/> naming
        /// <paramref name="name"/> when it is null.
        /// </summary>
        public static T NotNull<T>(T value, string name) where T : class =>
            value ?? throw new ArgumentNullException(name);
    }
}
