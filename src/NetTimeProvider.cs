using System.Net.Sockets;
using System.ComponentModel;
using System.Windows;
using System.Net;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System;

namespace Silverlight2Clock
{
    /// <summary>
    /// Reads fixed-size time messages from a TCP socket and raises PropertyChanged for Hour, Minute
    /// and Second after each complete message.
    /// </summary>
    public class NetTimeProvider : INotifyPropertyChanged
    {
        const uint Magic = 212545452u;
        Socket socket;
        int bytesRead = 0;
        /// <summary>
        /// Message layout: a uint magic at offset 0, then Int32 hour, minute and second at offsets
        /// 4, 8 and 12.
        /// </summary>
        byte[] buffer = new byte[4 + 4 + 4 + 4 + 4];

        public NetTimeProvider()
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);            
            // Connects to port 4502 on the same host that served the application.
            DnsEndPoint hostEntry = new DnsEndPoint(Application.Current.Host.Source.DnsSafeHost, 4502);

            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.RemoteEndPoint = hostEntry;
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(onConnected);
            socket.ConnectAsync(socketEventArg);
        }

        void onConnected(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                // After a successful connect, later completions of the same event args go to
                // onRead instead.
                e.Completed -= onConnected;
                e.Completed += onRead;
                Message = "Connected";
                readMoreData(e);
            }
        }

        void onRead(object sender, SocketAsyncEventArgs e)
        {
            // A transfer of zero bytes means the peer closed the connection: no further read is
            // started, and the socket is closed.
            if (e.BytesTransferred > 0)
            {
                // A message can arrive in pieces, so the bytes are counted until the buffer is
                // full.
                bytesRead += e.BytesTransferred;

                // The properties are updated only from a full buffer that starts with the magic
                // value.
                if ((bytesRead == buffer.Length) && BitConverter.ToUInt32(buffer, 0) == Magic)
                {
                    Hour = BitConverter.ToInt32(buffer, 4);
                    OnPropertyChanged("Hour");
                    Minute = BitConverter.ToInt32(buffer, 8);
                    OnPropertyChanged("Minute");
                    Second = BitConverter.ToInt32(buffer, 12);
                    OnPropertyChanged("Second");
                }
                // A full buffer resets the count, so the next message is written from offset 0.
                if (bytesRead == buffer.Length)
                    bytesRead = 0;

                readMoreData(e);
            }
            else
            {
                Message = "Disconnected";
                socket.Close();
                e.Dispose();
            }
        }

        void readMoreData(SocketAsyncEventArgs e)
        {
            // Receives only into the unfilled tail of the buffer, after the bytes already read.
            e.SetBuffer(buffer, bytesRead, buffer.Length - bytesRead);
            if (!socket.ReceiveAsync(e))
                // socket.ReceiveAsync() returned false meaning it has read data synchronously
                // In this case, we will not get e.Completed event
                // Therefore,we call onRead directly...
                onRead(socket, e);
        }

        // Use a private field to store the hours so that the property definition can be
        // split up across more than one line.
        private double _hour;

        public double Hour
        {
            // Define the property to get and set the private field
            get
            {
                return _hour;
            }
            set
            {
                _hour = value;
            }
        }

        private double _minute;
        public double Minute
        {
            get
            {
                return _minute;
            }
            set
            {
                _minute = value;
            }
        }

        private double _second;
        public double Second
        {
            get
            {
                return _second;
            }
            set
            {
                _second = value;
            }
        }

        private string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
