/*
 * Extension methods built on ISerialPort.Write: the Line variants append the port's NewLine, the
 * Wait variants pause 100 ms first, and the Try variants turn any thrown exception into a false
 * result.
 */
using System.Diagnostics.CodeAnalysis;

namespace NucSerial.API
{
    public static class PortWrite
    {
        public static void WriteLine(this ISerialPort port, string ln)
        {
            port.Write(ln + port.NewLine);
        }
        public static void WriteLineWait(this ISerialPort port, string ln)
        {
            port.WriteWait(ln + port.NewLine);
        }
        public static void WriteWait(this ISerialPort port, string ln)
        {
            // Blocks the calling thread, so each WriteWait or WriteLineWait call takes at least
            // 100 ms before anything is written.
            Thread.Sleep(100);
            port.Write(ln);
        }

        public static bool TryWriteLine(this ISerialPort port, string ln, [NotNullWhen(false)] out Exception? ex)
        {
            return port.TryWrite(ln + port.NewLine, out ex);
        }

        public static bool TryWrite(this ISerialPort port, string ln, [NotNullWhen(false)] out Exception? ex)
        {
            try
            {
                port.Write(ln);
                ex = null;
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }
    }
}
