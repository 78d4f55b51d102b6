/*
 * Wraps one value in a one-element array.
 */
namespace System.Extension
{
    public static class SingleEnumerable
    {
        public static T[] Create<T>(T value) => new[] { value };
    }
}
