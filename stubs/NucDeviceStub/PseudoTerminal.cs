// Part of the device stand-in: a pseudo-terminal pair made through libc. The program opens the
// slave end as its serial port; Master is the device's end.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace NucDeviceStub;

public sealed class PseudoTerminal : IDisposable
{
    private const int ReadWrite = 2;
    private const int NoControllingTerminal = 0x100;

    [DllImport("libc", SetLastError = true)]
    private static extern int posix_openpt(int flags);

    [DllImport("libc", SetLastError = true)]
    private static extern int grantpt(int fd);

    [DllImport("libc", SetLastError = true)]
    private static extern int unlockpt(int fd);

    [DllImport("libc")]
    private static extern IntPtr ptsname(int fd);

    [DllImport("libc", SetLastError = true)]
    private static extern int open(string path, int flags);

    [DllImport("libc")]
    private static extern int close(int fd);

    /// <summary>
    /// Held open, so that the master end reads on when the program closes its port.
    /// </summary>
    private readonly int _slave;

    public string SlavePath { get; }

    public FileStream Master { get; }

    public PseudoTerminal()
    {
        var master = posix_openpt(ReadWrite | NoControllingTerminal);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            throw new IOException($"No pseudo-terminal: errno {Marshal.GetLastPInvokeError()}");

        SlavePath = Marshal.PtrToStringAnsi(ptsname(master))!;
        Master = new FileStream(new SafeFileHandle(master, true), FileAccess.ReadWrite, 1);
        _slave = open(SlavePath, ReadWrite | NoControllingTerminal);
    }

    public void Dispose()
    {
        close(_slave);
        Master.Dispose();
    }
}
