/*
 * Abstracts a serial port that reports received text and errors through events; NewLine is the
 * terminator the PortWrite helpers append.
 */
using System.Diagnostics.CodeAnalysis;

namespace NucSerial.API
{
    public interface ISerialPort
    {
        bool IsOpen { get; }
        string PortName { get; }
        char NewLine { get; }

        event EventHandler<string> LineReceived;
        event EventHandler<Exception> ErrorReceived;

        void Write(string s);
        void Open();
        void Dispose();
    }
}
