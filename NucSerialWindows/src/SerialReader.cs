using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Microsoft.Extensions.Logging.Abstractions;
using System.Text;
using System.Linq;

namespace NucSerialWindows
{
    public class SerialReader : IDisposable
    {
        private CancellationTokenSource ReaderTokenSource { get; }
        private Thread         ReaderThread      { get; }
        private Encoding       Encoding          { get; }
        private SerialPort     Port              { get; }
        private MemoryStream   Buffer            { get; set; }
        private StreamReader   BufferReader      { get; set; }
        
        // Communication chars can be arrays but I assume nobody cares that much about them to make it so hard. 
        // This will work just fine with \n or \r
        private char           WatchChar         { get; }

        public event EventHandler<string>? LineReceived;
        public event EventHandler<Exception>? ErrorReceived;

        private readonly object _lock = new object();
        
        public SerialReader(SerialPort port, Encoding encoding, char watchChar)
        {
            ReaderTokenSource = new CancellationTokenSource();
            // Background thread, so a reader still blocked on the port does not keep the process
            // alive.
            ReaderThread = new Thread(Reader) { IsBackground = true };
            Encoding = encoding;
            Port = port;
            Buffer = new MemoryStream();
            BufferReader = new StreamReader(Buffer);
            WatchChar = watchChar;
        }

        public void Start()
        {
            ReaderThread.Start();
        }

        public void Dispose()
        {
            try
            {
                // Cancel first so the loop stops and the read failure caused by shutdown is not
                // raised as an error. Closing the port ends a read that still waits for a byte, and
                // what the reader uses is disposed only once it has stopped.
                ReaderTokenSource?.Cancel();
                Port.Close();
                ReaderThread.Join();
                ReaderTokenSource?.Dispose();
                Buffer.Dispose();
                BufferReader.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("Already disposed " + GetType().Name + ": " + e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }

        private void RefreshBuffer()
        {
            lock (_lock)
            {
                var unread = new MemoryStream();
                Buffer.CopyTo(unread);
                Buffer.Dispose();
                BufferReader.Close();
                BufferReader.Dispose();
                Buffer = unread;
                BufferReader = new StreamReader(unread, Encoding);
            }
        }

        private void Reader()
        {
            if(ReaderTokenSource == null) 
                throw new Exception("ReaderTokenSource cannot be null");
            
            while (!ReaderTokenSource.Token.IsCancellationRequested)
            {
                int count;
                lock (_lock)
                {
                    try
                    {
                        int b = Port.BaseStream.ReadByte();
                        // A -1 from ReadByte skips counting and compacting for this pass.
                        if (b == -1) continue;
                        Buffer.WriteByte((byte)b);
                    }
                    catch (Exception e)
                    {
                        // Read failures caused by cancellation during Dispose are not reported;
                        // other read errors are raised once. Either ends the reader, since a
                        // closed or failed port fails every further read at once.
                        if(!ReaderTokenSource.Token.IsCancellationRequested)
                            ErrorReceived?.Invoke(this, e);
                        return;
                    }

                    // Each pass counts watch characters over the whole buffer, so count equals the
                    // number of complete lines now held.
                    Buffer.Position = 0;
                    count = Encoding
                        .GetString(Buffer.ToArray())
                        .Count(c => WatchChar == c);
                    // Rewind so the line reader starts at the first byte still held; every counted
                    // line is then read from the front.
                    Buffer.Position = 0;
                }
                
                for (int i = 0; i < count; i++)
                {
                    LineReceived?.Invoke(this, ReadLine());
                }
                
                // CopyTo takes bytes from the current position onward, so read lines are dropped
                // and a partial line is kept for the next pass.
                RefreshBuffer();
            }
        }

        private string ReadLine()
        {
            lock (_lock)
            {
                // Only called as many times as watch characters were counted, so a missing line is
                // treated as an error.
                return BufferReader.ReadLine() ?? throw new Exception("No lines in stream");
            }
        }
    }
}
