using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Plugin.Connectivity;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelteNo.Tests
{
    /// <summary> Drives the app as a user would: started through MainActivity, as the launcher starts it. </summary>
    public static class Phone
    {
        static readonly Screen screen = new Screen();
        static readonly string root = FindRoot(AppContext.BaseDirectory);

        static Phone()
        {
            Console.SetOut(screen);
            Forms.Init(null, null); // makes the app's files folder, where GlobalVariables points
        }

        /// <summary> A fresh start: the given credentials file (none when null), online, permissions not yet asked. </summary>
        public static void Start(string credentials = null)
        {
            if (credentials == null)
                File.Delete(GlobalVariables.filePath);
            else
                File.WriteAllText(GlobalVariables.filePath, credentials);
            CrossConnectivity.Current.FlightMode = false;
            CrossPermissions.Current.Reset();
            screen.Clear();
            Android.App.Launcher.Start(typeof(Droid.MainActivity).Assembly);
        }

        public static string Agent => "mario\nrossi2026\n7\nA\n";

        /// <summary> As the agent: Clienti, search, and a tap on the first customer found. </summary>
        public static TabbedPage OpenCustomer(string search)
        {
            Start(Agent);
            var clienti = Tab<Agent_CustomerSearchPage>();
            var list = Named<ListView>(clienti, "listView");
            Type(clienti, "customer_search", search);
            WaitFor(() => list.ItemsSource != null, "customer list");
            TapRow(list, 0);
            return (TabbedPage)Shown;
        }

        public static Page Shown => Ui(() => Application.Current.MainPage);

        public static T Ui<T>(Func<T> read) => MainThread.Invoke(read);

        public static void Ui(Action act) => MainThread.Invoke(() => { act(); return 0; });

        public static void WaitFor(Func<bool> condition, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!Ui(condition))
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20))
                    throw new TimeoutException($"no {what} on the screen:\n{screen.Text}");
                Thread.Sleep(50);
            }
        }

        /// <summary> Waits until the console shows the text, as the platform writes what a user sees. </summary>
        public static void See(string text) => WaitFor(() => screen.Text.Contains(text), text);

        public static bool Saw(string text) => screen.Text.Contains(text);

        public static T Tab<T>() where T : Page
        {
            var tabs = (TabbedPage)Shown;
            var page = Ui(() => tabs.Children.OfType<T>().Single());
            Ui(() =>
            {
                tabs.CurrentPage.SendDisappearing();
                tabs.CurrentPage = page;
                page.SendAppearing();
            });
            return page;
        }

        public static T Named<T>(Element page, string name) => Ui(() => page.FindByName<T>(name));

        public static void Tap(Element page, string buttonText) => Ui(() =>
            ((IButtonController)page.Descendants().OfType<Button>().First(b => b.Text == buttonText)).SendClicked());

        public static void Tap(Button button) => Ui(() => ((IButtonController)button).SendClicked());

        public static void Type(Element page, string entryName, string text) => Ui(() => page.FindByName<InputView>(entryName).Text = text);

        public static List<T> Rows<T>(ListView list) => Ui(() => list.ItemsSource?.Cast<T>().ToList() ?? new List<T>());

        public static void TapRow(ListView list, int index) => Ui(() =>
            list.NotifyRowTapped(index, ((ITemplatedItemsView<Cell>)list).TemplatedItems[index]));

        public static string Labels(Element page) => Ui(() =>
            string.Join("|", page.Descendants().OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text)));

        /// <summary> Stops or starts the web service stand-in that the test run started. </summary>
        public static void Server(string command) =>
            Process.Start("bash", $"{root}/stubs/Server/serve.sh {command}").WaitForExit();

        /// <summary> Does what a user does while the web service can't be reached, then starts it again. </summary>
        public static void WithoutServer(Action act)
        {
            Server("stop");
            try { act(); }
            finally { Server("start"); }
        }

        /// <summary> The newest file that the web service stand-in stored in the folder, or null. </summary>
        public static string Received(string folder)
        {
            var path = Path.Combine(root, "stubs", "Server", "received", folder);
            return Directory.Exists(path) ? Directory.GetFiles(path).OrderBy(f => f).LastOrDefault() : null;
        }

        static string FindRoot(string folder) =>
            File.Exists(Path.Combine(folder, "BelteNo.sln")) ? folder : FindRoot(Path.GetDirectoryName(folder));

        class Screen : TextWriter
        {
            readonly StringBuilder text = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value) { lock (text) text.Append(value); }

            public override void Write(string value) { lock (text) text.Append(value); }

            public string Text { get { lock (text) return text.ToString(); } }

            public void Clear() { lock (text) text.Clear(); }
        }
    }
}
