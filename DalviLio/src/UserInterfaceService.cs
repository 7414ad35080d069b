using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace DalviLio;

/// <summary>
/// Runs the Avalonia App on a thread of its own while the host runs, and stops the host when the
/// main window is closed.
/// </summary>
public class UserInterfaceService : IHostedService
{
    private IServiceProvider Provider { get; }
    private IHostApplicationLifetime Lifetime { get; }
    private Thread UiThread { get; }

    public UserInterfaceService(IServiceProvider provider, IHostApplicationLifetime lifetime)
    {
        Provider = provider;
        Lifetime = lifetime;
        UiThread = new Thread(Run) { Name = "UI" };
        if (OperatingSystem.IsWindows())
            UiThread.SetApartmentState(ApartmentState.STA);
    }

    private void Run()
    {
        AppBuilder.Configure(Provider.GetRequiredService<App>)
            .UsePlatformDetect()
            .UseReactiveUI()
            .StartWithClassicDesktopLifetime([]);
        Lifetime.StopApplication();
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        UiThread.Start();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        if (UiThread.IsAlive)
            Dispatcher.UIThread.Post(() =>
                (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown());
        return Task.CompletedTask;
    }
}
