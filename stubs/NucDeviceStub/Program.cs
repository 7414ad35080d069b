// Stand-in for the counting device, which is not here. It makes a pseudo-terminal, links it into
// ISerialDevice.LinuxDeviceDir and answers the device's line protocol on it: impulses drawn at
// random around the rate given on the command line, the shield state given on the command line,
// beep as last set, btn 0.
// Usage: dotnet run --project stubs/NucDeviceStub -- [impulses per second, 30] [shield 0..3, 2]
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using NucDeviceStub;
using NucSerial.API;

var rate = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 30;
var shield = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : (int)ShieldState.GammaShieldInstalled;
var link = Path.Combine(ISerialDevice.LinuxDeviceDir, "nuc-device-stand-in");

using var terminal = new PseudoTerminal();
Directory.CreateDirectory(ISerialDevice.LinuxDeviceDir);
File.Delete(link);
File.CreateSymbolicLink(link, terminal.SlavePath);
using var onTerminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, _ => File.Delete(link));
using var onInterrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, _ => File.Delete(link));
Console.WriteLine($"Device stand-in on {link} ({terminal.SlavePath}): {rate} impulses/s, shield {(ShieldState)shield}");

var reader = new StreamReader(terminal.Master, Encoding.ASCII);
var writer = new StreamWriter(terminal.Master, Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
var random = new Random();
var lastImpulses = DateTime.UtcNow;
var beep = false;

while (reader.ReadLine() is { } line)
{
    var command = line.Trim();
    if (command == SerialCommands.BeepOnCmd || command == SerialCommands.BeepOffCmd)
        beep = command == SerialCommands.BeepOnCmd;

    string? answer =
        command == SerialCommands.ImpulsesCmd ? $"{command} {Impulses()}" :
        command == SerialCommands.ButtonCmd ? $"{command} 0" :
        command == SerialCommands.ShieldCmd ? $"{command} {shield}" :
        command == SerialCommands.DevStatusCmd ? $"{command} stand-in" :
        command.StartsWith(SerialCommands.BeepStateCmd) ? $"{SerialCommands.BeepStateCmd} {(beep ? 1 : 0)}" :
        null;
    Console.WriteLine($"{command} -> {answer}");
    if (answer != null)
        writer.WriteLine(answer);
}

// The impulses since the previous query: normally distributed around rate × elapsed seconds.
int Impulses()
{
    var now = DateTime.UtcNow;
    var mean = rate * (now - lastImpulses).TotalSeconds;
    lastImpulses = now;
    var gauss = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
    return (int)Math.Clamp(Math.Round(mean + Math.Sqrt(mean) * gauss), 0, ushort.MaxValue);
}
