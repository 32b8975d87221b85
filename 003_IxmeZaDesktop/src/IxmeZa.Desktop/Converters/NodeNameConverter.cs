using System.Globalization;
using Avalonia.Data.Converters;
using IxmeZa.Core.Managers;
using IxmeZa.Desktop.ViewModels;

namespace IxmeZa.Desktop.Converters;

/// <summary>
///     A node's name as shown: the smart-connect node by its translated name.
/// </summary>
public class NodeNameConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value as string == ServerManager.SmartConnectName ? ViewModelBase.Translate("ServerSmartConnect_Text") : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
