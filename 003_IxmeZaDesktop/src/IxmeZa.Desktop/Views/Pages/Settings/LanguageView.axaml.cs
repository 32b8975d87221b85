/*
 * Reveals a restart notice when the language view model bound as DataContext reports a language
 * change, by subscribing to that model's event.
 */
using System;

using IxmeZa.Desktop.ViewModels.Pages.Settings;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

using ReactiveUI;

namespace IxmeZa.Desktop.Views.Pages.Settings;

public partial class LanguageView : UserControl
{
    public LanguageView()
    {
        InitializeComponent();

        // Emits the current DataContext, then each new one.
        this.WhenAnyValue(view => view.DataContext)
            .Subscribe(context =>
            {
                if (context is LanguageViewModel model)
                {
                    model.OnLanguageChanged += HandleLanguageChange;
                }
            });
    }

    private void HandleLanguageChange(Object? sender, EventArgs e)
    {
        // Nothing here hides the message again.
        LanguageRestartMessage.IsVisible = true;
    }
}
