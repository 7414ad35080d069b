/*
 * Tests the serial device end to end over a pseudo-terminal, with the test reading the device's
 * commands from the master end and writing the answers to it. The device comes from the host's
 * container, and its update events are gathered in lists so that the order of the values can be
 * checked. The test opens the device, checks the commands it sends at start, feeds it a mix of
 * valid and malformed answers, and then closes it. The Windows port class is also run directly on
 * a SerialPort over the terminal, to check how its reader thread behaves on shutdown and on
 * failure.
 */
using System.Collections.Concurrent;
using System.IO.Ports;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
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
        // Each read must arrive within five seconds, so a silent device makes WaitAsync throw a
        // TimeoutException. A null line means the stream ended, and the method then returns false.
        while (await reader.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(5)) is { } line)
        {
            // Any other line, such as a poll, is skipped.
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
        // Released only for impulse 7, the last answer written below. The test relies on the
        // answers being handled in the order they were written, so once this arrives every earlier
        // line has been processed.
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
        // On open the device sends the version query, the beep query and the shield query, in that
        // order, before any other command.
        Assert.Equal("#nuc v?", await reader.ReadLineAsync());
        Assert.Equal("#nuc beep", await reader.ReadLineAsync());
        Assert.Equal("#nuc shld", await reader.ReadLineAsync());

        // The malformed lines must change nothing. Out of the whole batch, only 42, 7, button 1,
        // shield 3 and beep 1 should reach events and properties.
        foreach (var line in new[] { "#nuc v? ready", "#nuc imp 42", "#nuc btn 1", "#nuc shld 3", "#nuc beep 1",
                     "garbage", "#nuc imp x", "#nuc shld 9", "#nuc imp 7" })
            writer.WriteLine(line);
        Assert.True(await lastImpulse.WaitAsync(TimeSpan.FromSeconds(5)));

        // Impulse "x" is dropped, and shield 9 raises no event, so each list holds only the values
        // that parsed.
        Assert.Equal([42, 7], impulses);
        Assert.Equal(7, device.Impulses);
        Assert.Equal([true], buttons);
        Assert.True(device.Button);
        Assert.Equal([ShieldState.InstalledIncorrectly], shields);
        Assert.Equal(ShieldState.InstalledIncorrectly, device.Shield);
        Assert.True(device.Beep);

        device.Beep = false;
        // Setting the property sends its command at once, and the impulse poll still arrives
        // afterwards.
        Assert.True(await Sent(reader, "#nuc beep_off"));
        Assert.True(await Sent(reader, "#nuc imp"));

        device.Close();
        // Open raised true and Close raised false, with nothing in between.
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
        // A missing device node fails with UnauthorizedAccessException. It leaves the device
        // closed and raises no connection event.
        Assert.Throws<UnauthorizedAccessException>(device.Open);
        Assert.False(device.IsOpen);
        Assert.Empty(connection);
    }

    /// <summary>
    /// The Windows port reads through its own reader thread over SerialPort, which runs on the
    /// terminal here too.
    /// </summary>
    [Fact]
    public async Task WindowsPortReaderEndsWithItsPort()
    {
        using var terminal = new PseudoTerminal();
        var writer = new StreamWriter(terminal.Master) { NewLine = "\n", AutoFlush = true };
        var lines = new BlockingCollection<string>();
        var errors = 0;
        // Opens a port on the terminal and leaves its reader waiting for the next byte.
        async Task<NucSerialWindows.NucSerialPort> Open(SerialPort serialPort)
        {
            var port = new NucSerialWindows.NucSerialPort(NullLogger.Instance, serialPort);
            port.LineReceived += (_, line) => lines.Add(line);
            // Interlocked is needed because the reader thread raises this event.
            port.ErrorReceived += (_, _) => Interlocked.Increment(ref errors);
            port.Open();
            writer.WriteLine("#nuc imp 1");
            Assert.True(lines.TryTake(out var line, TimeSpan.FromSeconds(5)));
            Assert.Equal("#nuc imp 1", line);
            // Gives the reader time to block in its next read, so that the steps that follow hit a
            // read in progress.
            await Task.Delay(100);
            return port;
        }

        // Dispose ends the read, and the shutdown is no error.
        var port = await Open(new SerialPort(terminal.SlavePath) { NewLine = "\n" });
        // Runs on the thread pool with a timeout, so a Dispose that hangs fails the test instead
        // of blocking it.
        await Task.Run(port.Dispose).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(0, errors);

        // A port that fails under the reader is reported once, not on every read.
        var failing = new SerialPort(terminal.SlavePath) { NewLine = "\n" };
        port = await Open(failing);
        // Closing the SerialPort underneath the reader makes its reads fail. The 300 ms wait gives
        // the reader many chances to report that failure, yet the count must be exactly one.
        failing.Close();
        await Task.Delay(300);
        Assert.Equal(1, errors);
        port.Dispose();
    }
}
