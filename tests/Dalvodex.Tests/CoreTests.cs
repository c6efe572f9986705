/*
 * Covers start-up, sign-in with node and site choice, the menu tiles, logout and access-token
 * renewal. Each test uses a fresh AppSession. Session state is checked in GlobalSetting's Login
 * and in the "login" entry of SecureStorage. Renewal is driven by moving the server store's clock
 * forward and then counting or inspecting its tokens under the store's lock.
 */
using Dalvodex.App;
using Xamarin.Essentials;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Start, sign-in and site, the menu, logout, token refresh (issues 3 and 4).</summary>
public class CoreTests
{
    [Fact]
    public void TheLauncherActivityShowsTheSignInScreen()
    {
        using var app = AppSession.Start();
        // The screen is read before any command, so the launcher activity alone must land on
        // sign-in.
        var screen = app.Phone.Screen;
        Assert.StartsWith("== Iniciar Sesión ==", screen);
        // The node picker starts with the first of its two nodes selected.
        Assert.Contains("picker #1 Nodo (Seleccionar): \"Nodo Central\"  (Nodo Central | Nodo Norte)", screen);
        Assert.Contains("entry #1 (Usuario)", screen);
        Assert.Contains("entry #2 (Contraseña)", screen);
        Assert.Contains("[Ingresar]", screen);
    }

    [Fact]
    public void SignInAndSiteLeadToTheMenuWithTheUsersTasks()
    {
        using var app = AppSession.Start();
        // A valid sign-in does not reach the menu directly. It first opens the site page with the
        // user's owners.
        var screen = app.Run("pick Nodo=Nodo Central\ntype Usuario=operador\ntype Contraseña=1234\ntap Ingresar");
        Assert.Contains("== Localización ==", screen);
        Assert.Contains("\"Distribuidora Andina\"", screen);

        screen = app.Run("pick Selecciona Deposito=Almacén Principal\npick Selecciona Owners=Distribuidora Andina\ntap Localizar");
        Assert.Contains("== Inicio ==", screen);
        Assert.Contains("Cliente: Distribuidora Andina", screen);
        // The Tareas tile shows the seven tasks for Almacén Principal. The depot Almacén
        // Secundario has none.
        Assert.Contains("Tareas\n7\n", screen);

        var login = GlobalSetting.GetInstance().Login;
        // Login keeps the choices as ids: node CENTRAL, depot 31 and owner 41 for the names picked
        // above.
        Assert.Equal(("CENTRAL", 31, 41), (login.selectedNode, login.selectedDepot_id, login.selectedOwner_id));
        // The login is also persisted as JSON under "login", including the chosen owner id.
        Assert.Contains("\"selectedOwner_id\":41", SecureStorage.GetAsync("login").Result);
        // Choosing the site also loads the client's three admin feature switches.
        Assert.Equal(3, GlobalSetting.GetInstance().ConfigsAdmin.Count);
    }

    [Fact]
    public void AWrongPasswordShowsTheServersErrorAndAnEmptyOneIsRefusedBeforeAnyCall()
    {
        using var app = AppSession.Start();
        // With the password missing, the app refuses before calling the server.
        var screen = app.Run("type Usuario=operador\ntap Ingresar");
        Assert.Contains("!! alert \"Iniciar Sesión\": Ingrese el nodo, el usuario y la contraseña", screen);

        screen = app.Run("answer\ntype Contraseña=9999\ntap Ingresar");
        Assert.Contains("!! alert \"Error\": Usuario o contraseña incorrectos", screen);
        // The refused sign-in left no token in the server's store.
        Assert.Empty(app.Read(s => s.Security.Tokens));
        Assert.Contains("== Iniciar Sesión ==", app.Run("answer"));
    }

    [Fact]
    public void TheMenuTilesOpenTheirPagesAndTasksWithNoneSaysSo()
    {
        using var app = AppSession.SignedIn();
        Assert.Contains("== Tareas ==", app.Run("tap Tareas"));
        Assert.Contains("Cliente: Distribuidora Andina", app.Run("back"));
        // Cambiar Cliente reopens the site page so another depot and owner can be chosen.
        Assert.Contains("== Localización ==", app.Run("tap Cambiar Cliente"));

        var screen = app.Run("pick Selecciona Deposito=Almacén Secundario\npick Selecciona Owners=Distribuidora Andina\ntap Localizar");
        Assert.Contains("Tareas\n0\n", screen);
        // With no tasks, the tile reads 0 and tapping it gives an alert instead of the list.
        Assert.Contains("!! alert \"Tareas\": No se encontro ninguna tarea", app.Run("tap Tareas"));
    }

    [Fact]
    public void LogoutClearsTheSessionAndReturnsToSignIn()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Cerrar Sesión");
        Assert.StartsWith("== Iniciar Sesión ==", screen);
        // Logout clears the user from Login and removes the stored "login" entry.
        Assert.Null(GlobalSetting.GetInstance().Login.user_name);
        Assert.Null(SecureStorage.GetAsync("login").Result);
    }

    [Fact]
    public void AnExpiredTokenIsRenewedAndTheCallRetried()
    {
        using var app = AppSession.SignedIn();
        var first = GlobalSetting.GetInstance().Login.accessToken.token;
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));

        // Choosing the site again makes a call with the expired token. The refusal leads to a
        // renewal and a retry, so the menu still shows 7 tasks.
        var screen = app.Run("tap Cambiar Cliente\ntap Localizar");
        Assert.Contains("Tareas\n7\n", screen);
        Assert.NotEqual(first, GlobalSetting.GetInstance().Login.accessToken.token);
        // The renewal marks the old token revoked in the store rather than deleting it.
        Assert.True(app.Read(s => s.Security.Tokens.Single(t => t.AccessToken == first).Revoked));
    }

    [Fact]
    public void TwoCallsRefusedAtOnceRenewTheTokenOnceAndBothRetry()
    {
        using var app = AppSession.SignedIn();
        // The list is opened before the clock moves, so both requests made by the next tap carry
        // the expired token.
        app.Run("tap Tareas");
        var first = GlobalSetting.GetInstance().Login.accessToken.token;
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));

        // The tap reloads the list and opens the popup: both requests carry the expired token.
        var screen = app.Run("tap Recibo OC-5001");
        Assert.Contains("(over Tareas)", screen);
        Assert.Contains("1) Iniciar", screen);
        // Only two tokens exist: the sign-in's and a single renewal. The two refused requests
        // therefore shared one renewal.
        Assert.Equal(2, app.Read(s => s.Security.Tokens.Count));
        Assert.NotEqual(first, GlobalSetting.GetInstance().Login.accessToken.token);
    }

    [Fact]
    public void ARefusedRenewalEndsTheSession()
    {
        using var app = AppSession.SignedIn();
        // Two days on the clock also outlast the renewal, so it is refused and the session ends.
        app.Store.AdvanceClock(TimeSpan.FromDays(2));

        var screen = app.Run("tap Cambiar Cliente\ntap Localizar");
        Assert.Contains("== Iniciar Sesión ==", screen);
        Assert.Null(GlobalSetting.GetInstance().Login.user_name);
    }
}
