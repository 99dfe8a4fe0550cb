using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PhoneStubs;
using ScoreHelper;
using Xunit;

// The page keeps statics and one isolated store: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScoreHelper.Tests
{
    /// <summary>Starts the app as the phone does, on an emptied isolated store, and reads what it shows.</summary>
    public abstract class PageTest : IDisposable
    {
        protected PhoneHost phone;
        protected StringWriter output = new StringWriter();
        readonly TextWriter stdout = Console.Out;
        readonly TextReader stdin = Console.In;

        protected PageTest()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in store.GetFileNames())
                    store.DeleteFile(file);
            Console.SetOut(output);
            Answer();
        }

        public void Dispose()
        {
            Console.SetOut(stdout);
            Console.SetIn(stdin);
        }

        /// <summary>Starts (or restarts) the app on the store as it is.</summary>
        protected void Start() => phone = PhoneHost.Start(() => new App());

        /// <summary>Starts a new install and closes the tutorial, ready to score.</summary>
        protected void StartGame()
        {
            Start();
            phone.Tap("closeTutorialButton");
        }

        /// <summary>The answers the next OK/Cancel message boxes read, one a line.</summary>
        protected static void Answer(params string[] lines) => Console.SetIn(new StringReader(string.Join("\n", lines)));

        protected string Text(string name) => phone.Page.FindName(name) switch
        {
            TextBlock block => block.Text,
            TextBox box => box.Text,
            ContentControl control => control.Content as string,
            _ => throw new ArgumentException(name),
        };

        protected bool IsOpen(string popup) => ((Popup)phone.Page.FindName(popup)).IsOpen;
    }
}
