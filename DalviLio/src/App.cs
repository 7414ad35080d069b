using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using DalviLio.ViewModels;
using DalviLio.Views;
using Microsoft.Extensions.DependencyInjection;

namespace DalviLio;

/// <summary>
/// The Avalonia application; its main window and view model come from the container.
/// </summary>
public class App : Application
{
    private IServiceProvider Provider { get; }

    public App(IServiceProvider provider)
    {
        Provider = provider;
    }

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var window = Provider.GetRequiredService<MainWindow>();
            window.DataContext = Provider.GetRequiredService<MainWindowViewModel>();
            desktop.MainWindow = window;
        }

        base.OnFrameworkInitializationCompleted();
    }
}
