using Microsoft.Extensions.DependencyInjection;
using NucDeviceStub;
using NucSerial.API;
using Xunit;

namespace NucTests;

/// <summary>
/// The program's device over a pseudo-terminal whose other end the test answers.
/// </summary>
public class DeviceTests
{
    /// <summary>
    /// Reads the commands the device sends until the one given; the once-a-second polls may come
    /// between.
    /// </summary>
    private static async Task<bool> Sent(StreamReader reader, string command)
    {
        while (await reader.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(5)) is { } line)
        {
            if (line == command)
                return true;
        }

        return false;
    }

    [Fact]
    public async Task AnswersReachPropertiesAndEvents()
    {
        using var host = TestHost.Build();
        using var terminal = new PseudoTerminal();
        var reader = new StreamReader(terminal.Master);
        var writer = new StreamWriter(terminal.Master) { NewLine = "\n", AutoFlush = true };
        var device = host.Services.GetRequiredService<ISerialDevice>();
        var connection = new List<bool>();
        var impulses = new List<ushort>();
        var shields = new List<ShieldState>();
        var buttons = new List<bool>();
        var lastImpulse = new SemaphoreSlim(0);
        device.ConnectionStatusUpdate += (_, e) => connection.Add(e);
        device.ShieldUpdate += (_, e) => shields.Add(e);
        device.ButtonUpdate += (_, e) => buttons.Add(e);
        device.ImpulsesUpdate += (_, e) =>
        {
            impulses.Add(e);
            if (e == 7)
                lastImpulse.Release();
        };

        device.PortName = terminal.SlavePath;
        device.Open();
        Assert.True(device.IsOpen);
        Assert.NotNull(device.ConnectionOpenTime);
        Assert.Equal("#nuc v?", await reader.ReadLineAsync());
        Assert.Equal("#nuc beep", await reader.ReadLineAsync());
        Assert.Equal("#nuc shld", await reader.ReadLineAsync());

        foreach (var line in new[] { "#nuc v? ready", "#nuc imp 42", "#nuc btn 1", "#nuc shld 3", "#nuc beep 1",
                     "garbage", "#nuc imp x", "#nuc shld 9", "#nuc imp 7" })
            writer.WriteLine(line);
        Assert.True(await lastImpulse.WaitAsync(TimeSpan.FromSeconds(5)));

        Assert.Equal([42, 7], impulses);
        Assert.Equal(7, device.Impulses);
        Assert.Equal([true], buttons);
        Assert.True(device.Button);
        Assert.Equal([ShieldState.InstalledIncorrectly], shields);
        Assert.Equal(ShieldState.InstalledIncorrectly, device.Shield);
        Assert.True(device.Beep);

        device.Beep = false;
        Assert.True(await Sent(reader, "#nuc beep_off"));
        Assert.True(await Sent(reader, "#nuc imp"));

        device.Close();
        Assert.Equal([true, false], connection);
        Assert.False(device.IsOpen);
        Assert.Null(device.ConnectionOpenTime);
    }

    [Fact]
    public void OpeningAPortThatIsNotThereThrows()
    {
        using var host = TestHost.Build();
        var device = host.Services.GetRequiredService<ISerialDevice>();
        var connection = new List<bool>();
        device.ConnectionStatusUpdate += (_, e) => connection.Add(e);

        device.PortName = Path.Combine(ISerialDevice.LinuxDeviceDir, "not-there");
        Assert.Throws<UnauthorizedAccessException>(device.Open);
        Assert.False(device.IsOpen);
        Assert.Empty(connection);
    }
}
