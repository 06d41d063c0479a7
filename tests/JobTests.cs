/*
 * Drives the app end to end: each test starts it through AppTest, sends text commands with Run,
 * then checks alerts, screen text, the local store and the query strings the server stub kept in
 * Server.Punches. A signed-in user comes from a remembered Empleado row and a second start.
 * Arrival stores the Punchado and HourIn that the break and end-of-day steps rely on. Each refusal
 * case expects exactly one alert and nothing stored or posted.
 */
using System;
using System.Globalization;
using LocalizalosApp.Models;
using LocalizalosApp.Pages;
using LocalizalosApp.ViewModels;
using Xamarin.Forms;
using Xunit;

public class StartTests : AppTest
{
    [Fact]
    public void FirstStartStoresTheResourcesAndShowsLogin()
    {
        var app = Start();

        // The first start is expected to copy the URLBase and URLBase2 resources into the stored
        // parameter row.
        var parameter = data.First<Parameter>(false);
        Assert.Equal(app.Resources["URLBase"], parameter.URLBase);
        Assert.Equal(app.Resources["URLBase2"], parameter.URLBase2);
        Assert.IsType<LoginADPage>(app.MainPage);
    }

    [Fact]
    public void LaterStartUpdatesTheRowInPlaceAndOpensMasterPageForARememberedUser()
    {
        var app = Start();
        var parameter = data.First<Parameter>(false);
        // Editing the stored row shows which fields the next start rewrites: URLBase is reset from
        // the resources, while HourIn and ParameterId stay as they were.
        parameter.URLBase = "http://old";
        parameter.HourIn = "13/12/2026 08:00:00";
        data.Update(parameter);
        // A remembered employee lets the next start skip login and set CurrentUser.
        data.Insert(new Empleado { EmpleadoId = 1, IsRemembered = true });

        app = Start();

        var stored = data.First<Parameter>(false);
        Assert.Equal(parameter.ParameterId, stored.ParameterId);
        Assert.Equal(app.Resources["URLBase"], stored.URLBase);
        Assert.Equal("13/12/2026 08:00:00", stored.HourIn);
        Assert.IsType<MasterPage>(app.MainPage);
        Assert.Equal(1, MainViewModel.GetInstance().CurrentUser.EmpleadoId);
    }
}

public class LoginTests : AppTest
{
    [Fact]
    public void RightCodeAndPhoneStoreTheOnlyRememberedUserAndOpenMasterPage()
    {
        Start();
        // This row exists before login, yet the first stored Empleado must be 1, not 9, so a
        // successful login leaves the server's user as the only row.
        data.Insert(new Empleado { EmpleadoId = 9 });

        Run("type 1 ML2024", "type 2 8095550101", "tap Ingresar");

        Assert.IsType<MasterPage>(Application.Current.MainPage);
        var user = data.First<Empleado>(false);
        Assert.Equal(1, user.EmpleadoId);
        // CasetaId 3 comes from the server's answer for this code and phone.
        Assert.Equal(3, user.CasetaId);
        Assert.True(user.IsRemembered);
        // A further start still opens MasterPage, so the stored IsRemembered flag is honoured.
        Assert.IsType<MasterPage>(Start().MainPage);
    }

    /// <summary>
    /// Cases are an empty code, an empty phone, no connection with valid data, and a phone that
    /// does not match the code, which the server answers with 404.
    /// </summary>
    [Theory]
    [InlineData("", "8095550101", true, "Codigo de acceso requerido.")]
    [InlineData("ML2024", "", true, "Telefono es requerido.")]
    [InlineData("ML2024", "8095550101", false, "Check your internet connection.")]
    [InlineData("ML2024", "1", true, "Codigo De Acceso caducado o invalido.")]
    public void EachRefusalShowsItsMessageAndStoresNoUser(string code, string phoneNumber, bool online, string message)
    {
        Start();

        Run("type 1 " + code, "type 2 " + phoneNumber, online ? "online" : "offline", "tap Ingresar");

        Assert.Equal("Error: " + message, Assert.Single(phone.Alerts));
        Assert.Null(data.First<Empleado>(false));
        Assert.IsType<LoginADPage>(Application.Current.MainPage);
        // The button line ends right after (Ingresar), without the oculto mark that hidden buttons
        // get, so login stays available.
        Assert.Contains("(Ingresar)" + Environment.NewLine, phone.Screen());
    }
}

public class HomeTests : AppTest
{
    void StoredArrival()
    {
        SignedIn();
        var parameter = data.First<Parameter>(false);
        // HourIn holds DateTime.ToString() in the current culture, and the home screen must show
        // its time, 08:05:00.
        parameter.HourIn = new DateTime(2026, 12, 13, 8, 5, 0).ToString();
        data.Update(parameter);
        data.Insert(new Punchado { EmpleadoId = 1, ClienteId = "C-100", Nombre = "Plaza Central", EntradaJornada = true });
        // Starting again builds the home screen from the stored punch and HourIn.
        Start();
    }

    [Fact]
    public void HomeScreenShowsTheMenuAndTheStoredArrival()
    {
        StoredArrival();

        var screen = phone.Screen();
        Assert.Contains("Version 0.1", screen);
        Assert.Contains("08:05:00", screen);
        Assert.Contains("Nombre Sitio : Plaza Central", screen);
        Assert.Contains("(Llegada) oculto", screen);
        Assert.Contains("(Break)", screen);
    }

    [Fact]
    public void DoneClosesTheWorkdayOnTheServerThenClearsThePunchAndHourIn()
    {
        StoredArrival();

        Run("tap Finalizar Jornada");

        Assert.Equal("1", LastPunch("final"));
        Assert.Equal("1", LastPunch("empleadoId"));
        Assert.Null(data.First<Punchado>(false));
        // Finishing leaves HourIn as an empty string, not null, and sets IsVisible back to true.
        Assert.Equal("", data.First<Parameter>(false).HourIn);
        Assert.True(MainViewModel.GetInstance().IsVisible);
    }

    [Fact]
    public void DoneWithoutAPunchShowsItsMessageAndPostsNothing()
    {
        SignedIn();

        Run("tap Finalizar Jornada");

        // The text is matched exactly, including the double space.
        Assert.Equal("Error: Aun no has punchado su Entrada para  finalizar la jornada.", Assert.Single(phone.Alerts));
        Assert.Empty(Server.Punches);
    }
}

public class ArrivalTests : AppTest
{
    [Fact]
    public void ArrivalPostsThePositionAndStoresThePunchAndHourIn()
    {
        // The es-ES decimal separator is a comma, yet latitud must arrive as 18.47, so the posted
        // position is expected in invariant form.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        SignedIn();

        Arrival();

        Assert.Equal("0", LastPunch("isBreak"));
        Assert.Equal("0", LastPunch("final"));
        Assert.Equal("3", LastPunch("casetaId"));
        Assert.Equal("18.47", LastPunch("latitud"));
        var punch = data.First<Punchado>(false);
        Assert.True(punch.EntradaJornada);
        Assert.False(punch.Break);
        Assert.IsType<MasterPage>(Application.Current.MainPage);
        // A new MainViewModel, not the shared instance, shows what is read from the store after
        // the arrival.
        var home = new MainViewModel();
        Assert.Equal("Nombre Sitio : Plaza Central", home.Place);
        Assert.False(home.IsVisible);
    }

    /// <summary>
    /// Without gps the position stays null from the constructor, and that alert has its own title
    /// instead of the Error: prefix; employee 9 is not in empleados.json, so the server's 404 body
    /// becomes the message.
    /// </summary>
    [Theory]
    [InlineData(1, "Plaza Central", false, ".: Oops! :.: No se pudo obtener su Geolocalizacion,Por favor de verificar si su GPS esta encendido.")]
    [InlineData(1, "", true, "Error: Nombre del sitio es requerido.")]
    [InlineData(9, "Plaza Central", true, "Error: Empleado no encontrado.")]
    public void RefusedArrivalShowsItsMessageAndStoresNothing(int empleadoId, string site, bool gps, string message)
    {
        SignedIn(empleadoId);

        Run(gps ? "gps 18.47 -69.9" : "online", "tap Llegada", "type 1 C-100", "type 2 " + site, "tap Punchar");

        Assert.Equal(message, Assert.Single(phone.Alerts));
        Assert.Null(data.First<Punchado>(false));
        // HourIn stays null as left by the first start, unlike the empty string after finishing.
        Assert.Null(data.First<Parameter>(false).HourIn);
    }
}

public class BreakTests : AppTest
{
    [Fact]
    public void TwoBreaksPostStartAndEndThenCancelReturnsHome()
    {
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        SignedIn();
        Arrival();

        // The first Break offers Entrada, posts isBreak=1 with the same position and sets Break on
        // the stored punch.
        Run("tap Break");
        Assert.Contains("Entrada", phone.Screen());
        Run("tap Registrar Break");
        Assert.Equal("1", LastPunch("isBreak"));
        Assert.Equal("18.47", LastPunch("latitud"));
        Assert.True(data.First<Punchado>(false).Break);

        // The second Break offers Salida, posts isBreak=0 and clears both Break and
        // EntradaJornada.
        Run("tap Break");
        Assert.Contains("Salida", phone.Screen());
        Run("tap Registrar Break");
        Assert.Equal("0", LastPunch("isBreak"));
        Assert.Equal("-69.9", LastPunch("longitud"));
        var punch = data.First<Punchado>(false);
        Assert.False(punch.Break);
        Assert.False(punch.EntradaJornada);

        // Finishing is still posted with final=1 even though EntradaJornada was cleared.
        Run("tap Break", "tap Cancelar", "tap Finalizar Jornada");
        Assert.Equal("1", LastPunch("final"));
    }

    [Fact]
    public void BreakWithoutAPunchShowsItsMessageAndPostsNothing()
    {
        SignedIn();

        // A GPS fix is given so the missing arrival is the only reason for the refusal.
        Run("gps 18.47 -69.9", "tap Break", "tap Registrar Break");

        Assert.Equal("Error: Aun no has punchado su Entrada para  tomar el Break.", Assert.Single(phone.Alerts));
        Assert.Empty(Server.Punches);
    }
}
