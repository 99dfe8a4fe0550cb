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
            Microsoft.Phone.Marketplace.LicenseInformation.BoughtInTest = false;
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

        protected void Tap(params string[] names)
        {
            foreach (string name in names)
                phone.Tap(name);
        }

        /// <summary>The batter reaches a base: drag, the popup's choice, then OK.</summary>
        protected void Hit(string toBase, string choice)
        {
            phone.Drag("batting", toBase);
            Tap(choice, "AcceptPlayButton");
        }

        protected void Balls(int count)
        {
            for (int i = 0; i < count; i++)
                phone.Tap("BallsButton");
        }

        protected void StrikeOut(string answer = "adv_strikeoutYesSwingButton") =>
            Tap("StrikesButton", "StrikesButton", "StrikesButton", answer);

        /// <summary>Ends the half inning from the menu, answering OK, and closes the Three Outs popup.</summary>
        protected void EndHalfInning()
        {
            Answer("ok");
            phone.Bar("End Inning");
            phone.Tap("newInningOKButton");
        }

        protected void SetOptions(int innings, bool easyMode = false)
        {
            phone.Bar("Options");
            for (int i = 0; i < 12; i++)
                phone.Tap("subtractInningsButton");
            for (int i = 1; i < innings; i++)
                phone.Tap("addInningsButton");
            if (easyMode)
                phone.Tap("easyModeCheckBox");
            phone.Tap("optionsCloseButton");
        }

        /// <summary>The box score's text, from the menu.</summary>
        protected string BoxScore()
        {
            phone.Bar("Scoresheet/Boxscore");
            string text = Text("boxScoreTextBlock");
            phone.Tap("boxScoreCloseButton");
            return text;
        }
    }
}
