// Stand-in: the program's own strings are kept in a store that is not part of this code. This
// stand-in returns the key's number as text, so Resolve(-1133819514) gives "-1133819514".
using System.Globalization;

internal static class StringResolver
{
    public static string Resolve(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}
