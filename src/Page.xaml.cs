/*
 * Drives the clock hands from time updates. onLoaded finds three rotate transforms by name and
 * subscribes to the time provider kept in the control's resources. Each change notification is
 * queued on the control's Dispatcher, where the hand matching the changed property gets its new
 * angle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Threading;

namespace Silverlight2Clock
{
    public partial class Page : UserControl
    {
        private RotateTransform mt, ht, st;
        public Page()
        {
            InitializeComponent();
        }

        private void onLoaded(object s, RoutedEventArgs e)
        {
            mt = (RotateTransform)FindName("mTransform");
            ht = (RotateTransform)FindName("hTransform");
            st = (RotateTransform)FindName("sTransform");

            ((NetTimeProvider)Resources["timeProvider"]).PropertyChanged += Page_PropertyChanged;

        }

        void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NetTimeProvider timeProvider = sender as NetTimeProvider;
            Dispatcher.BeginInvoke(new SendOrPostCallback(delegate(object o)
            {
                // The hour hand turns 30 degrees per hour plus half a degree per minute, so at
                // 3:30 it is 3*30 + 30*30/60 = 105. The minute and second hands turn 6 degrees per
                // unit.
                if (e.PropertyName == "Hour")
                    ht.Angle = timeProvider.Hour * 30 + 30 * timeProvider.Minute / 60;
                else if (e.PropertyName == "Minute")
                    mt.Angle = timeProvider.Minute * 6;
                else if (e.PropertyName == "Second")
                    st.Angle = timeProvider.Second * 6;
            }), timeProvider);

        }
    }
}
