using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;

namespace Silverlight2Clock
{
    /// <summary>
    /// Does the plug-in's part: starts the App as served from the address given (by default
    /// http://localhost/), then prints the angles of the page's hands once a second.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            App app = new App();
            app.Start(new Uri(args.Length > 0 ? args[0] : "http://localhost/"));
            UserControl page = app.RootVisual;
            while (true)
            {
                Console.WriteLine("hour {0}, minute {1}, second {2}",
                    ((RotateTransform)page.FindName("hTransform")).Angle,
                    ((RotateTransform)page.FindName("mTransform")).Angle,
                    ((RotateTransform)page.FindName("sTransform")).Angle);
                Thread.Sleep(1000);
            }
        }
    }
}
