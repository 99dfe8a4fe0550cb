using System.Windows;
using Microsoft.Phone.Controls;

namespace ScoreHelper
{
    public partial class App : Application
    {
        /// <summary>
        /// The root frame of the phone application; the phone navigates it to the first page.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // The styles in App.xaml are loaded before any page looks them up.
            InitializeComponent();

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
