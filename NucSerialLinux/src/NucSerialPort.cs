using System;
using NucSerial.API;
using System.IO.Ports;

namespace NucSerialLinux
{
    /// <summary>
    /// Wraps a serial port at 9600 baud, 8N1, and turns raw data events into one event per received
    /// line, or an error event when a read fails.
    /// </summary>
    public class NucSerialPort : SerialPort, ISerialPort
    {
        /// <summary>
        /// The constructor stores a single character as the base terminator, so index 0 is the
        /// whole terminator.
        /// </summary>
        public new char NewLine => base.NewLine[0];

        public event EventHandler<string>? LineReceived;
        public event EventHandler<Exception>? ErrorReceived;
        
        public NucSerialPort(string portName, char newLine)
        {
            DataReceived += OnDataReceived;
            PortName = portName;
            base.NewLine = newLine.ToString();
            BaudRate = 9600;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
            Handshake = Handshake.None;
            // If no terminator arrives within 500 ms, ReadLine throws and the failure goes to
            // ErrorReceived.
            ReadTimeout = 500;
            WriteTimeout = 500;
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!IsOpen)
                return;

            string? line = null;

            try
            {
                line = this.ReadLine();
            }catch(Exception ex)
            {
                ErrorReceived?.Invoke(this, ex);
            }

            // After a failed read, stop without reading on; remaining bytes wait for the next data
            // event.
            if (line == null)
                return;

            LineReceived?.Invoke(this, line);

            // One event can bring several lines: read on while data is left.
            if (IsOpen && BytesToRead > 0)
                OnDataReceived(sender, e);
        }

        #region ISerialPort Interface

        /// <summary>
        /// Explicit interface members forward to the inherited port.
        /// </summary>
        bool ISerialPort.IsOpen => IsOpen;
        string ISerialPort.PortName => PortName;

        void ISerialPort.Write(string s) => Write(s);

        void ISerialPort.Open() => Open();

        #endregion
    }
}
