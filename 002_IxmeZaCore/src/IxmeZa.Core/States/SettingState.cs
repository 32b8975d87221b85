/*
 * Holds the user's settings in memory for binding: routing, language, region and base URL strings,
 * filled from a Settings object by Load. The enum properties raise PropertyChanged on every
 * assignment. The URL properties go through SetField and notify only when the value actually
 * differs.
 */
using System.ComponentModel;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Models.Entities;
using Serilog;
using System.Runtime.CompilerServices;

namespace IxmeZa.Core.States;

public sealed class SettingState : ISettingState, INotifyPropertyChanged
{
    private RoutingEnum _routing;
    private LanguageEnum _language;
    private RegionEnum _region;
    /// <summary>
    /// Set only by Load, from the same source as Language, so it keeps the loaded value while
    /// Language may change afterwards.
    /// </summary>
    private LanguageEnum _initializedLanguage;
    private string _primaryUrl;
    private string _productionbaseUrls;
    private string _stagingbaseUrls;

    public RoutingEnum Routing
    {
        get => _routing;
        set
        {
            _routing = value;
            OnPropertyChanged();
        }
    }

    public LanguageEnum Language
    {
        get => _language;
        set
        {
            _language = value;
            OnPropertyChanged();
        }
    }

    public RegionEnum Region
    {
        get => _region;
        set
        {
            _region = value;
            OnPropertyChanged();
        }
    }

    public LanguageEnum InitializedLanguage
    {
        get => _initializedLanguage;
        set
        {
            _initializedLanguage = value;
            OnPropertyChanged();
        }
    }

    public string primaryUrl
    {
        get => _primaryUrl;
        // Equals compares strings by value, so assigning the same text raises no PropertyChanged.
        set => SetField(ref _primaryUrl, value);
    }
    public string ProductionBaseurls
    {
        get => _productionbaseUrls;
        set => SetField(ref _productionbaseUrls, value);
    }


    public string StagingBaseurls
    {
        get => _stagingbaseUrls;
        set => SetField(ref _stagingbaseUrls, value);
    }
    public void Load(Settings settings)
    {
        // Each assignment raises its own PropertyChanged in this order; a null settings argument
        // throws at this first line.
        Routing = settings.Routing;
        Language = settings.Language;
        Region = settings.Region;
        InitializedLanguage = settings.Language;
        primaryUrl = settings.primaryUrl;
        ProductionBaseurls = settings.productionbaseurls;
        StagingBaseurls = settings.stagingbaseurls;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
