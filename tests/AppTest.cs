using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LocalizalosApp;
using LocalizalosApp.Models;
using LocalizalosApp.Services;
using LocalizalosApp.ViewModels;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the app in the host, as the start command does, with a new store, the API
/// replacement at App.xaml's address, a connected phone and no GPS fix.
/// </summary>
public abstract class AppTest
{
    static readonly Task server = Server.Create().StartAsync();
    readonly string folder = Path.Combine(Path.GetTempPath(), "LocalizalosTests", Guid.NewGuid().ToString());
    protected readonly Phone phone = Phone.Current;
    protected readonly DataService data = new DataService();

    protected AppTest()
    {
        server.Wait();
        phone.Alerts.Clear();
        Server.Punches.Clear();
        CrossConnectivity.Current.IsConnected = true;
        CrossGeolocator.Current.Position = null;
    }

    /// <summary>A new start of the app process: no MainViewModel built yet.</summary>
    protected App Start()
    {
        typeof(MainViewModel).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return phone.Start(folder);
    }

    protected void SignedIn(int empleadoId = 1)
    {
        Start();
        data.Insert(new Empleado { EmpleadoId = empleadoId, CasetaId = 3, IsRemembered = true });
        Start();
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            phone.Run(command);
        }
    }

    protected void Arrival()
    {
        Run("gps 18.47 -69.9", "tap Llegada", "type 1 C-100", "type 2 Plaza Central", "tap Punchar");
    }

    protected string LastPunch(string key)
    {
        return Server.Punches.Last()[key];
    }
}
