/*
 * Drives the administrator configuration page through the device. Each test starts a signed-in
 * session, opens the page, signs in and checks the rendered screen, the app's GlobalSetting and
 * the server's store. The store is read under its lock.
 */
using Dalvodex.App;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>The administrator's sign-in and the client's feature switches.</summary>
public class AdminTests
{
    [Fact]
    public void TheAdministratorSignsInAndSeesTheClientsFeatures()
    {
        using var app = AppSession.SignedIn();
        // Commands run in order, one a line. The returned screen is the one after the final Login
        // tap, so it shows the page the sign-in led to.
        var screen = app.Run("tap Configuración Administrativa\ntype Usuario=admin\ntype Contraseña=admin\ntap Login");
        Assert.Contains("== Configuración ==", screen);
        // The two lines pin both switch states as seeded: feature 1 starts off and feature 2
        // starts on.
        Assert.Contains("1) Lectura de seriales IMEI | switch #1 Lectura de seriales IMEI: off", screen);
        Assert.Contains("2) Impresión de etiquetas LPN | switch #2 Impresión de etiquetas LPN: on", screen);
    }

    [Fact]
    public void AnExpiredTokenIsRenewedAndTheAdministratorSignInRetried()
    {
        using var app = AppSession.SignedIn();
        // Moving the server clock 31 minutes expires the operator's token. The admin sign-in must
        // renew it and retry, and reach the configuration page without any alert.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        var screen = app.Run("tap Configuración Administrativa\ntype Usuario=admin\ntype Contraseña=admin\ntap Login");
        Assert.Contains("== Configuración ==", screen);
        Assert.DoesNotContain("!! alert", screen);
    }

    [Fact]
    public void ARefusedOrEmptyAdministratorSignInStaysOnThePage()
    {
        using var app = AppSession.SignedIn();
        // With both fields empty, Login is refused by the page itself with a prompt for user and
        // password.
        var screen = app.Run("tap Configuración Administrativa\ntap Login");
        Assert.Contains("!! alert \"Administrador\": Ingrese el usuario y la contraseña", screen);

        // The answer closes the prompt. Operator credentials are not accepted for the admin
        // sign-in, so the server's error alert is shown.
        screen = app.Run("answer\ntype Usuario=operador\ntype Contraseña=1234\ntap Login");
        Assert.Contains("!! alert \"Error\":", screen);
        // Closing the error alert leaves the admin sign-in page open; it does not navigate away.
        Assert.Contains("== Admininistrador ==", app.Run("answer"));
    }

    [Fact]
    public void ATapFlipsAFeatureOnTheServerAndTheListShowsIt()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Configuración Administrativa\ntype Usuario=admin\ntype Contraseña=admin\ntap Login");

        // Tapping the row flips that feature's switch. The screen after the tap shows the new
        // state.
        var screen = app.Run("tap Lectura de seriales IMEI");
        Assert.Contains("switch #1 Lectura de seriales IMEI: on", screen);
        // The flip has to reach both the server's store and the app's ConfigsAdmin list, not only
        // the switch on screen.
        Assert.True(app.Read(s => s.Features.IsOn(1, 1)));
        Assert.True(GlobalSetting.GetInstance().ConfigsAdmin.Single(c => c.Fod_Id == 1).ValueBool);

        // A second tap turns the feature off again, so each tap toggles it.
        Assert.Contains("switch #1 Lectura de seriales IMEI: off", app.Run("tap Lectura de seriales IMEI"));
        Assert.False(app.Read(s => s.Features.IsOn(1, 1)));
    }
}
