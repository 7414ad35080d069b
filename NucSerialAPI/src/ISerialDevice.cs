/*
 * Declares the contract for a device that exposes an impulse count, a button state and a shield
 * state, each with a matching change event, plus a settable beep flag, port selection, connection
 * status and explicit Open and Close.
 */
using System.Diagnostics.CodeAnalysis;

namespace NucSerial.API
{
    public interface ISerialDevice
    {
        public const bool EnableLogger = true;

        /// <summary>
        /// On Linux this directory holds stable symlinks to serial devices, named by their hardware
        /// id.
        /// </summary>
        public static readonly string LinuxDeviceDir = "/dev/serial/by-id/";

        event EventHandler<ushort> ImpulsesUpdate;

        event EventHandler<bool> ButtonUpdate;

        event EventHandler<ShieldState> ShieldUpdate;

        event EventHandler<bool> ConnectionStatusUpdate;

        ushort Impulses { get; }

        bool Button { get; }

        ShieldState Shield { get; }

        bool Beep { get; set; }

        string PortName { get; set; }

        bool IsOpen { get; }

        DateTime? ConnectionOpenTime { get; }

        string[] Ports { get; }

        void Open();

        void Close();
    }
}
