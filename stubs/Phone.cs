// Stand-in for the phone platform: the phone's page, frame and application bar, its tasks, the
// Marketplace licence and the picture album (Microsoft.Phone.*, Microsoft.Xna.Framework.Media).
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public Shell.IApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        /// <summary>The back key: true when the page kept the app open.</summary>
        internal bool RaiseBackKeyPress()
        {
            var e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            return e.Cancel;
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        /// <summary>Opens the page whose XAML is at source in the app's assembly, then raises its Loaded.</summary>
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            string path = source.OriginalString.TrimStart('/');
            Type pageType;
            using (var stream = app.GetManifestResourceStream(path))
                pageType = app.GetType(XamlLoader.ClassOf(stream), true);
            var page = (FrameworkElement)Activator.CreateInstance(pageType);
            Content = page;
            page.RaiseLoaded();
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public IList Buttons { get; } = new ArrayList();
        public IList MenuItems { get; } = new ArrayList();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem { }
}

namespace Microsoft.Phone.Tasks
{
    public enum MarketplaceContentType { Applications, Music }

    /// <summary>Shows the mail that the phone would open.</summary>
    public class EmailComposeTask
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() => Console.WriteLine("[email] subject: " + Subject + "\n" + Body);
    }

    public class MarketplaceReviewTask
    {
        public void Show() => Console.WriteLine("[marketplace] review this app");
    }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public void Show() => Console.WriteLine("[marketplace] details of this app (" + ContentType + ")");
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The Marketplace licence: not bought, unless a test's own call says otherwise.</summary>
    public class LicenseInformation
    {
#pragma warning disable CS0649
        internal static bool BoughtInTest;
#pragma warning restore CS0649
        public bool IsTrial() => !BoughtInTest;
    }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>The phone's picture album: Saved Pictures is the folder SavedPictures/ under the current folder.</summary>
    public class MediaLibrary
    {
        public void SavePicture(string name, Stream source)
        {
            Directory.CreateDirectory("SavedPictures");
            using (var file = File.Create(Path.Combine("SavedPictures", name)))
                source.CopyTo(file);
        }
    }
}
