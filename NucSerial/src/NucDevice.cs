using System.IO.Ports;
using CalneVo.API;
using Microsoft.Extensions.Logging;
using NucSerial.API;

namespace NucSerial;

/// <summary>
/// The counting device on a serial port. Every command is a line, and the device answers each with
/// a line of its own: the command, a space and a value, e.g. "#nuc imp 42".
/// </summary>
public class NucDevice : ISerialDevice
{
    private const char NewLine = '\n';

    private ILogger<NucDevice> Logger { get; }
    private IScheduler Scheduler { get; }
    private ISerialPort? Port { get; set; }
    private CancellationTokenSource? PollTokenSource { get; set; }
    private bool _beep;

    public event EventHandler<ushort>? ImpulsesUpdate;
    public event EventHandler<bool>? ButtonUpdate;
    public event EventHandler<ShieldState>? ShieldUpdate;
    public event EventHandler<bool>? ConnectionStatusUpdate;

    public ushort Impulses { get; private set; }
    public bool Button { get; private set; }
    public ShieldState Shield { get; private set; }

    /// <summary>
    /// Holds the value and sends it to the device.
    /// </summary>
    public bool Beep
    {
        get => _beep;
        set
        {
            _beep = value;
            Send(SerialCommands.BeepCmd(value));
        }
    }

    public string PortName { get; set; } = string.Empty;
    public bool IsOpen => Port?.IsOpen ?? false;
    public DateTime? ConnectionOpenTime { get; private set; }

    public string[] Ports => OperatingSystem.IsWindows()
        ? SerialPort.GetPortNames()
        : Directory.Exists(ISerialDevice.LinuxDeviceDir) ? Directory.GetFiles(ISerialDevice.LinuxDeviceDir) : [];

    public NucDevice(ILogger<NucDevice> logger, IScheduler scheduler)
    {
        Logger = logger;
        Scheduler = scheduler;
    }

    /// <summary>
    /// Opens PortName, asks the device's status, beep and shield, then polls impulses, button and
    /// shield once a second until Close. Throws when the port can't be opened.
    /// </summary>
    public void Open()
    {
        ISerialPort port = OperatingSystem.IsWindows()
            ? new NucSerialWindows.NucSerialPort(Logger, new SerialPort(PortName) { NewLine = NewLine.ToString() })
            : new NucSerialLinux.NucSerialPort(PortName, NewLine);
        port.LineReceived += OnLineReceived;
        port.ErrorReceived += OnErrorReceived;
        port.Open();

        Port = port;
        PollTokenSource = new CancellationTokenSource();
        ConnectionOpenTime = DateTime.Now;
        ConnectionStatusUpdate?.Invoke(this, true);

        Send(SerialCommands.DevStatusCmd);
        Send(SerialCommands.BeepCmd());
        Send(SerialCommands.ShieldCmd);
        Scheduler.Every(TimeSpan.FromSeconds(1), Poll, PollTokenSource.Token);
    }

    public void Close()
    {
        PollTokenSource?.Cancel();
        var port = Port;
        Port = null;
        port?.Dispose();
        ConnectionOpenTime = null;
        ConnectionStatusUpdate?.Invoke(this, false);
    }

    private void Poll()
    {
        Send(SerialCommands.ImpulsesCmd);
        Send(SerialCommands.ButtonCmd);
        Send(SerialCommands.ShieldCmd);
    }

    /// <summary>
    /// A write that fails closes the connection, unless Close has already taken the port away.
    /// </summary>
    private void Send(string command)
    {
        if (Port is not { } port)
            return;

        if (!port.TryWriteLine(command, out var ex) && Port == port)
        {
            Logger.LogError("Write of {} failed: {}", command, ex.Message);
            Close();
        }
    }

    private void OnLineReceived(object? sender, string line)
    {
        var parts = line.Trim().Split(' ', 3);
        if (parts.Length == 3 && parts[0] == SerialCommands.Prefix && Read(parts[1], parts[2]))
            return;

        if (ISerialDevice.EnableLogger)
            Logger.LogWarning("Dropped a line the device sent: {}", line);
    }

    /// <summary>
    /// Sets the property the answer names and raises its event; false when the answer can't be read.
    /// </summary>
    private bool Read(string command, string value)
    {
        if (command == SerialCommands.Impulses && ushort.TryParse(value, out var impulses))
        {
            Impulses = impulses;
            ImpulsesUpdate?.Invoke(this, impulses);
        }
        else if (command == SerialCommands.Button && value is "0" or "1")
        {
            Button = value == "1";
            ButtonUpdate?.Invoke(this, Button);
        }
        else if (command == SerialCommands.Shield && int.TryParse(value, out var shield) && Enum.IsDefined((ShieldState)shield))
        {
            Shield = (ShieldState)shield;
            ShieldUpdate?.Invoke(this, Shield);
        }
        else if (command == SerialCommands.BeepState && value is "0" or "1")
        {
            _beep = value == "1";
        }
        else if (command == SerialCommands.DevStatus)
        {
            Logger.LogInformation("Device status: {}", value);
        }
        else
        {
            return false;
        }

        return true;
    }

    private void OnErrorReceived(object? sender, Exception e)
    {
        Logger.LogDebug("Read error on {}: {}", PortName, e.Message);
    }
}
