using System.Globalization;

namespace Brateria.Common.Crosscutting.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// string.Format with this string as the format.
    /// </summary>
    public static string FormatWith(this string format, params object?[] args)
    {
        return string.Format(CultureInfo.InvariantCulture, format, args);
    }
}

public static class EnumerableExtensions
{
    /// <summary>
    /// Runs the selector on each item in turn, awaiting each before the next, and keeps the order.
    /// </summary>
    public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<TResult>> selector)
    {
        var results = new List<TResult>();
        foreach (var item in source)
        {
            results.Add(await selector(item));
        }

        return results;
    }
}
