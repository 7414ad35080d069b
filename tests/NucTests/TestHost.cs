using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Themes.Fluent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NucDeviceStub;
using NucSerial.API;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(NucTests.TestHost))]

namespace NucTests;

/// <summary>
/// The host as Program.Main builds it, without its console logging; and the application the
/// headless UI tests run in.
/// </summary>
public class TestHost : Application
{
    public static IHost Build(TimeProvider? time = null) => Host.CreateDefaultBuilder()
        .ConfigureServices(Nuc.Program.Configure)
        .ConfigureAppConfiguration(new NucConfiguration.Configuration(AppContext.BaseDirectory).Configure)
        .ConfigureServices(services => services.AddSingleton(time ?? TimeProvider.System))
        .ConfigureLogging(logging => logging.ClearProviders())
        .Build();

    /// <summary>
    /// Opens the program's device on the slave end of the terminal.
    /// </summary>
    public static ISerialDevice OpenDevice(IHost host, PseudoTerminal terminal)
    {
        var device = host.Services.GetRequiredService<ISerialDevice>();
        device.PortName = terminal.SlavePath;
        device.Open();
        return device;
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestHost>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
        .UseReactiveUI();

    public override void Initialize() => Styles.Add(new FluentTheme());
}
