/*
 * Wraps a serial port so that callers get whole received lines as events. The constructor builds a
 * SerialReader on the port's encoding and newline character, and its line and error events are
 * raised again with this object as sender. Open starts the reader, and Dispose stops it before
 * releasing the port.
 */
using System;
using Microsoft.Extensions.Logging;
using NucSerial.API;
using System.IO.Ports;

namespace NucSerialWindows
{
    public class NucSerialPort : ISerialPort
    {
        private readonly SerialPort _port;
        private readonly SerialReader _reader;

        private ILogger Logger { get; set; }

        public event EventHandler<string>? LineReceived;
        public event EventHandler<Exception>? ErrorReceived;

        public bool IsOpen => _port.IsOpen;
        public string PortName => _port.PortName;
        /// <summary>
        /// Only the first character counts, so a NewLine of "\r\n" gives '\r'.
        /// </summary>
        public char NewLine => _port.NewLine[0];

        public NucSerialPort(ILogger logger, SerialPort serialPort)
        {

            this.Logger = logger;
            this._port = serialPort;

            // The reader keeps this character, so changing the port's NewLine later does not
            // change how lines are split.
            this._reader = new SerialReader(_port, _port.Encoding, NewLine);
            this._reader.LineReceived += OnLineReceived;
            this._reader.ErrorReceived += OnErrorReceived;
        }

        private void OnLineReceived(object? sender, string e)
        {
            if(sender == this._reader)
                LineReceived?.Invoke(this, e);
        }
        
        private void OnErrorReceived(object? sender, Exception e)
        {
            Logger.LogDebug("Received exception {} from {}", e.GetType(), sender!.GetType());
            
            if(sender == this._reader)
                ErrorReceived?.Invoke(this, e);
        }

        public void Write(string s)
        {
            _port.Write(s);
        }

        public void Open()
        {
            _port.Open();
            // The port opens first because the reader reads its base stream. A second Open throws,
            // since a thread starts only once.
            _reader.Start();
        }

        public void Dispose() 
        {
            // The reader goes first: it cancels, closes the port and joins its thread, so nothing
            // still reads when the port is disposed.
            _reader.Dispose();
            this._port.Dispose();
        }
    }
}
