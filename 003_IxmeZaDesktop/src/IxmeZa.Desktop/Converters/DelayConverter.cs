/*
 * Maps a delay in milliseconds to one of five icon paths for binding.
 */
using System.Globalization;
using Avalonia.Data.Converters;

namespace IxmeZa.Desktop.Converters;

/// <summary>
///     A node's delay in milliseconds to the path of its icon.
/// </summary>
public class DelayConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Zero, and any value not boxed as long, give unknown. For example, -1 gives timeout, 299
        // good, 300 and 799 medium, and 800 bad.
        var icon = value switch
        {
            long delay and < 0 => "timeout",
            long delay and > 0 and < 300 => "good",
            long delay and >= 300 and < 800 => "medium",
            long delay and >= 800 => "bad",
            _ => "unknown"
        };
        return $"avares://IxmeZa.Desktop/Assets/Icons/delay-{icon}.svg";
    }

    /// <summary>
    /// One-way only.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
