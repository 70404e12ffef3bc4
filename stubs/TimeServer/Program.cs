// Stand-in for the time server that the clock connects to: listens on 127.0.0.1 port 4502 and
// sends each client, once a second until it goes, a 20-byte message: the magic 212545452, then
// this machine's local hour, minute and second as Int32s, then 4 unused bytes.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TimeServer
{
    class Program
    {
        static void Main()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 4502);
            listener.Start();
            while (true)
            {
                Socket client = listener.AcceptSocket();
                new Thread(delegate() { Send(client); }).Start();
            }
        }

        static void Send(Socket client)
        {
            byte[] message = new byte[20];
            BitConverter.GetBytes(212545452u).CopyTo(message, 0);
            try
            {
                while (true)
                {
                    DateTime now = DateTime.Now;
                    BitConverter.GetBytes(now.Hour).CopyTo(message, 4);
                    BitConverter.GetBytes(now.Minute).CopyTo(message, 8);
                    BitConverter.GetBytes(now.Second).CopyTo(message, 12);
                    client.Send(message);
                    Thread.Sleep(1000);
                }
            }
            catch (SocketException)
            {
                // The client has gone.
                client.Close();
            }
        }
    }
}
