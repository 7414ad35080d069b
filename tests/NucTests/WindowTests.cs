/*
 * Tests the main window headlessly. Each test gets a new class instance, so each builds its own
 * host and shows a new window with its view model, and Dispose closes both. The tests find tabs,
 * buttons and texts by their resource strings, run commands directly, and pump the UI dispatcher
 * so that the bindings catch up. Device connections go through pseudo-terminals opened on the
 * host's device.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using DalviLio.Assets;
using DalviLio.ViewModels;
using DalviLio.Views;
using DalviLio.Views.ImpulsesTab;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NucConfiguration.API;
using NucCounter.API;
using NucDeviceStub;
using Xunit;

namespace NucTests;

/// <summary>
/// The main window, with its view models from the container as Program builds it.
/// </summary>
public sealed class WindowTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor, so the host exists when the window is
    /// resolved.
    /// </summary>
    private readonly IHost _host = TestHost.Build();
    private readonly MainWindow _window;

    public WindowTests()
    {
        _window = _host.Services.GetRequiredService<MainWindow>();
        _window.DataContext = _host.Services.GetRequiredService<MainWindowViewModel>();
        _window.Show();
    }

    public void Dispose()
    {
        _window.Close();
        _host.Dispose();
    }

    /// <summary>
    /// Selects the tab; the window then shows its content.
    /// </summary>
    private void Select(string header)
    {
        // First throws if no tab has this header. RunJobs lets the selected tab build its content
        // before the content is searched.
        _window.GetLogicalDescendants().OfType<TabItem>().First(item => Equals(item.Header, header)).IsSelected = true;
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Searches the visual tree, not the logical one, so only controls the window is showing are
    /// found.
    /// </summary>
    private List<T> Shown<T>() => _window.GetVisualDescendants().OfType<T>().ToList();

    private Button Button(string content) => Shown<Button>().First(button => Equals(button.Content, content));

    /// <summary>
    /// The button is off until the device connects on the terminal that is returned.
    /// </summary>
    private PseudoTerminal AssertOnOnlyWhenConnected(Button button)
    {
        Assert.False(button.IsEffectivelyEnabled);
        var terminal = new PseudoTerminal();
        TestHost.OpenDevice(_host, terminal);
        // Lets the connection change reach the button's enabled state. The caller owns and
        // disposes the terminal that is returned.
        Dispatcher.UIThread.RunJobs();
        Assert.True(button.IsEffectivelyEnabled);
        return terminal;
    }

    /// <summary>
    /// Runs the UI's jobs until the condition holds, for at most five seconds.
    /// </summary>
    private static void Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(5);
        // The condition is checked before each wait, and the loop sleeps 10 ms between dispatcher
        // runs.
        while (!condition() && DateTime.UtcNow < end)
        {
            Thread.Sleep(10);
            Dispatcher.UIThread.RunJobs();
        }
        // Checked once more, so a condition that never becomes true fails the test instead of
        // returning quietly.
        Assert.True(condition());
    }

    [AvaloniaFact]
    public void WindowShowsItsTabsAndStatusLine()
    {
        Assert.Equal(Resource.Window_Title, _window.Title);
        Assert.Equal(
            [Resource.ConnectTab_Title, Resource.CreateTab_Title, Resource.MeasurementTab_Title, Resource.SettingsTab_Title],
            _window.GetLogicalDescendants().OfType<TabItem>().Select(tab => tab.Header));
        var texts = Shown<TextBlock>().Select(text => text.Text).ToList();
        // Before any connection, the status line shows both disconnected and shield not installed.
        Assert.Contains(Resource.Window_ConnectionStatus_Disconnected, texts);
        Assert.Contains(Resource.Window_ShieldStatus_NotInstalled, texts);
    }

    [AvaloniaFact]
    public void ConnectShowsTheExceptionOnlyUntilAConnectSucceeds()
    {
        Select(Resource.ConnectTab_Title);
        var connect = Button(Resource.ConnectTab_Button_Connect);
        var ports = Shown<ListBox>().Single();
        bool Shows(string text) => Shown<TextBlock>().Any(block => block.Text == text);
        void Pick(string port)
        {
            ((ConnectViewModel)ports.DataContext!).DeviceNames.Add(port);
            ports.SelectedItem = port;
        }

        connect.Command!.Execute(null);
        Dispatcher.UIThread.RunJobs();
        // With no port picked, the command only asks for a port.
        Assert.True(Shows(Resource.ConnectTab_Status_SelectPort));

        using var terminal = new PseudoTerminal();
        var gone = new PseudoTerminal();
        // The slave path of a disposed terminal no longer exists, so connecting to it fails. The
        // failure appears as a text ending in an exception type name.
        gone.Dispose();
        Pick(gone.SlavePath);
        connect.Command.Execute(null);
        TextBlock? exceptionLine = null;
        Until(() => (exceptionLine = Shown<TextBlock>().FirstOrDefault(block => block.Text?.EndsWith("Exception") == true)) != null);
        Assert.True(exceptionLine!.IsEffectivelyVisible);

        // A second press is taken once the failed attempt has ended.
        Pick(terminal.SlavePath);
        // The press is repeated on every pass, because a press made while the failed attempt is
        // still running may not be taken.
        Until(() =>
        {
            connect.Command.Execute(null);
            return Shows(Resource.ConnectTab_Status_Connected);
        });
        // The same text block that showed the failure is now hidden.
        Assert.False(exceptionLine.IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void CreateAddsAMeasurementTabAndClosingItDisposesItsScope()
    {
        Select(Resource.CreateTab_Title);
        var create = Button(Resource.CreateTab_Button_Create);
        using var terminal = AssertOnOnlyWhenConnected(create);
        create.Command!.Execute(null);

        var measurements = _host.Services.GetRequiredService<MeasurementsViewModel>();
        // The view model keeps one scope for each measurement.
        var scope = Assert.Single(measurements.Items.Values);
        Select(Resource.MeasurementTab_Title);
        Assert.Single(Shown<GammaTabView>());
        Assert.Single(Shown<ImpulsesView>());

        Button(Resource.MeasurementTab_CloseTab).Command!.Execute(null);
        Dispatcher.UIThread.RunJobs();
        Assert.Empty(measurements.Items);
        Assert.Empty(Shown<GammaTabView>());
        // Closing the tab disposes that scope, so resolving from its provider throws.
        Assert.Throws<ObjectDisposedException>(() => scope.ServiceProvider.GetService<ICounterService>());
    }

    [AvaloniaFact]
    public void SettingsControlsChangeTheirSettings()
    {
        Select(Resource.SettingsTab_Title);
        var settings = _host.Services.GetRequiredService<IConfiguration>();
        var sliders = Shown<Slider>();
        var stopTime = Shown<CheckBox>().Last();

        // The first slider drives the beta detection percentage.
        sliders[0].Value = 30;
        // The sixth slider, the stop time, stays disabled until the last check box enables it. Its
        // value is in minutes, so 5 gives five minutes.
        Assert.False(sliders[5].IsEffectivelyEnabled);
        stopTime.IsChecked = true;
        Dispatcher.UIThread.RunJobs();
        Assert.True(sliders[5].IsEffectivelyEnabled);
        sliders[5].Value = 5;

        Assert.Equal(30, settings.AppSettings.BetaDetectionPercentage);
        Assert.True(settings.AppSettings.UseStopTime);
        Assert.Equal(TimeSpan.FromMinutes(5), settings.AppSettings.StopTime);

        // The beep switch talks to the device.
        using var terminal = AssertOnOnlyWhenConnected(Button(Resource.SettingsTab_Button_State_Enabled));
    }
}
