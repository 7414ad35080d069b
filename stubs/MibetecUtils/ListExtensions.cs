// Stand-in for the maker's utility library MibetecUtils, which is not served here: only the member
// this project calls.
using System.Diagnostics.CodeAnalysis;

namespace MibetecUtils;

public static class ListExtensions
{
    /// <summary>
    /// Gets the item at index, or false when the index is outside the list.
    /// </summary>
    public static bool TryGet<T>(this IList<T> list, int index, [MaybeNullWhen(false)] out T value)
    {
        if (index >= 0 && index < list.Count)
        {
            value = list[index];
            return true;
        }

        value = default;
        return false;
    }
}
