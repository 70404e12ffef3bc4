using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Media;
using Xunit;

namespace Silverlight2Clock
{
    /// <summary>
    /// The clock started as the example starts it, with the test listening on 127.0.0.1 port 4502
    /// in the time server's place.
    /// </summary>
    public class ClockTests
    {
        /// <summary>
        /// Lays out the 20-byte message as the time server does: the magic, then hour, minute and
        /// second as Int32s at offsets 0, 4, 8 and 12, with the last 4 bytes left zero.
        /// </summary>
        static byte[] Message(uint magic, int hour, int minute, int second)
        {
            byte[] message = new byte[20];
            BitConverter.GetBytes(magic).CopyTo(message, 0);
            BitConverter.GetBytes(hour).CopyTo(message, 4);
            BitConverter.GetBytes(minute).CopyTo(message, 8);
            BitConverter.GetBytes(second).CopyTo(message, 12);
            return message;
        }

        static (double, double, double) Angles(App app)
        {
            return (((RotateTransform)app.RootVisual.FindName("hTransform")).Angle,
                ((RotateTransform)app.RootVisual.FindName("mTransform")).Angle,
                ((RotateTransform)app.RootVisual.FindName("sTransform")).Angle);
        }

        static (double, double, double) AnglesAfter(params byte[][] sent)
        {
            using TcpListener listener = new TcpListener(IPAddress.Loopback, 4502);
            listener.Start();
            App app = new App();
            app.Start(new Uri("http://localhost/"));
            using Socket server = listener.AcceptSocket();
            foreach (byte[] piece in sent)
            {
                server.Send(piece);
                Thread.Sleep(200);
            }
            // Waits at most 3 seconds for the angles expected for 3:30:15; on timeout the current
            // angles are returned, so a failing assertion shows them.
            SpinWait.SpinUntil(() => Angles(app) == (105, 180, 90), 3000);
            return Angles(app);
        }

        [Fact]
        public void HandsShowTheTimeSentInPieces()
        {
            byte[] message = Message(212545452u, 3, 30, 15);
            Assert.Equal((105.0, 180.0, 90.0), AnglesAfter(message[..7], message[7..], message));
        }

        [Fact]
        public void MessageWithoutTheMagicIsPassedOver()
        {
            Assert.Equal((0.0, 0.0, 0.0), AnglesAfter(Message(1u, 3, 30, 15)));
            // A message with the wrong magic sent ahead of a good one must not stop the good one
            // from setting the hands.
            Assert.Equal((105.0, 180.0, 90.0), AnglesAfter(Message(1u, 1, 2, 3), Message(212545452u, 3, 30, 15)));
        }
    }
}
