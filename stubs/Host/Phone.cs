// The phone's stand-in, in place of a device and Xamarin.Forms' renderers: it gives Xamarin.Forms
// a platform, keeps the app's store in a folder, shows the current screen as text, answers each
// alert as it arrives, and runs the app's async work on one thread until it has ended.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LocalizalosApp;
using LocalizalosApp.Interfaces;
using Plugin.Connectivity;
using Plugin.Geolocator;
using SQLite.Net.Interop;
using SQLite.Net.Platform.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

public class Phone : IPlatformServices, ISystemResourcesProvider, IConfig
{
    public static readonly Phone Current = new Phone();

    readonly Loop loop = new Loop();
    Thread mainThread;

    public string DirectoryDB { get; set; }

    public ISQLitePlatform Platform { get; } = new SQLitePlatformGeneric();

    public List<string> Alerts { get; } = new List<string>();

    Phone()
    {
        Device.PlatformServices = this;
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
        DependencyService.RegisterSingleton<IConfig>(this);
        MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) =>
        {
            Alerts.Add(alert.Title + ": " + alert.Message);
            // Every alert gets true, which picks its accept button, and ends at once; on a device
            // the alert waits for the user's choice.
            Console.WriteLine("ALERTA " + alert.Title + ": " + alert.Message + " [" + (alert.Accept ?? alert.Cancel) + "]");
            alert.SetResult(true);
        });
    }

    /// <summary>Starts the app on this thread with its store in the folder.</summary>
    public App Start(string folder)
    {
        Directory.CreateDirectory(folder);
        DirectoryDB = folder;
        mainThread = Thread.CurrentThread;
        SynchronizationContext.SetSynchronizationContext(loop);
        var app = new App();
        // A renderer marks each page it shows as platform-enabled, and only then does a page send
        // its alerts. The app sends them all through its main page, which is marked as it comes.
        app.MainPage.IsPlatformEnabled = true;
        app.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(App.MainPage))
            {
                app.MainPage.IsPlatformEnabled = true;
            }
        };
        return app;
    }

    static IEnumerable<Element> Elements(Element element)
    {
        yield return element;
        var children = element is FlyoutPage flyout ? new Element[] { flyout.Flyout, flyout.Detail }
            : element is NavigationPage navigation ? new Element[] { navigation.CurrentPage }
            : ((IElementController)element).LogicalChildren.ToArray();
        foreach (var child in children.Where(c => c != null))
        {
            foreach (var descendant in Elements(child))
            {
                yield return descendant;
            }
        }
    }

    static IEnumerable<Element> Shown()
    {
        return Elements(Application.Current.MainPage);
    }

    public string Screen()
    {
        var text = new StringBuilder();
        var entries = 0;
        foreach (var element in Shown())
        {
            switch (element)
            {
                case Page page when !string.IsNullOrEmpty(page.Title):
                    text.AppendLine("== " + page.Title + " ==");
                    break;
                case Label label when !string.IsNullOrEmpty(label.Text):
                    text.AppendLine(label.Text);
                    break;
                case Entry entry:
                    text.AppendLine("[" + ++entries + "] " + entry.Placeholder + ": " + entry.Text);
                    break;
                case Button button:
                    text.AppendLine("(" + button.Text + ")" + (button.IsEnabled ? "" : " desactivado") + (button.IsVisible ? "" : " oculto"));
                    break;
                case ActivityIndicator indicator when indicator.IsRunning:
                    text.AppendLine("cargando...");
                    break;
            }
        }
        return text.ToString();
    }

    /// <summary>Runs one of the host's commands, then the app's work until it has ended.</summary>
    public string Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "type":
                var parts = rest.Split(new[] { ' ' }, 2);
                Shown().OfType<Entry>().ElementAt(int.Parse(parts[0]) - 1).Text = parts.Length > 1 ? parts[1] : "";
                break;
            case "tap":
                var button = Shown().OfType<Button>().FirstOrDefault(b => b.Text == rest && b.IsVisible);
                if (button == null)
                {
                    return "No hay boton " + rest;
                }
                ((IButtonController)button).SendClicked();
                break;
            case "gps":
                var position = rest.Split(' ').Select(number => double.Parse(number, CultureInfo.InvariantCulture)).ToArray();
                CrossGeolocator.Current.Position = new Position { Latitude = position[0], Longitude = position[1] };
                break;
            case "offline":
            case "online":
                CrossConnectivity.Current.IsConnected = words[0] == "online";
                break;
            case "back":
                Application.Current.MainPage.SendBackButtonPressed();
                break;
            default:
                return "Comandos: type N texto, tap texto, gps latitud longitud, offline, online, back, quit";
        }
        loop.RunUntilIdle();
        return Screen();
    }

    /// <summary>The main thread's queue; async void methods count as the work under way.</summary>
    class Loop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            queue.Add(() => { });
        }

        public void RunUntilIdle()
        {
            while (Volatile.Read(ref operations) > 0 || queue.Count > 0)
            {
                queue.Take()();
            }
        }
    }

    #region Platform
    public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

    public string RuntimePlatform => "Host";

    public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

    /// <summary>
    /// Actions are only queued and run at the next RunUntilIdle, where a device's main thread runs
    /// them without waiting for input.
    /// </summary>
    public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    /// <summary>
    /// Every named size gives 14 here, where a platform returns a size that depends on the size
    /// asked for.
    /// </summary>
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

    public Color GetNamedColor(string name) => Color.Default;

    /// <summary>
    /// Every view measures as zero by zero here; a platform measures the native view.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

    public IResourceDictionary GetSystemResources() => new ResourceDictionary();

    /// <summary>
    /// These services throw here, so Device.StartTimer, animations and opening links fail, while a
    /// platform provides them.
    /// </summary>
    public Ticker CreateTicker() => throw new NotSupportedException();

    public string GetHash(string input) => throw new NotSupportedException();

    public string GetMD5Hash(string input) => throw new NotSupportedException();

    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

    public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

    public void OpenUriAction(Uri uri) => throw new NotSupportedException();

    public void QuitApplication() => throw new NotSupportedException();

    public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    #endregion
}
