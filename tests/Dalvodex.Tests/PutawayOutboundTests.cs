/*
 * Exercises putaway of pallet LP00000123 under task 1002 and shipping under task 1004 through
 * scripted phone sessions, checking screen text and stored state. Putaway starts the task and
 * reads the pallet, and Outbound resumes the dispatch task, so each test begins on that task's
 * screen. LPN locations, item quantities and task states must change only when the server accepts
 * the step.
 */
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Putaway (task 1002, pallet LP00000123 to A-02-01) and outbound (task 1004, order 7002).</summary>
public class PutawayOutboundTests
{
    static AppSession Putaway()
    {
        var app = AppSession.SignedIn();
        app.Run("tap Tareas\ntap Ubicar LPN LP00000123\ntap Iniciar\nenter Pallet=LP00000123");
        return app;
    }

    static AppSession Outbound()
    {
        var app = AppSession.SignedIn();
        app.Run("tap Tareas\ntap Despacho pedido 7002\ntap Reanudar");
        return app;
    }

    [Fact]
    public void ReadingThePalletShowsItsItemsAndAnUnknownOneHasNone()
    {
        using var app = AppSession.SignedIn();
        // An unknown pallet only shows a toast, with no alert to answer.
        var screen = app.Run("tap Tareas\ntap Ubicar LPN LP00000123\ntap Iniciar\nenter Pallet=XX999");
        Assert.Contains("(toast: No hay productos con ese pallet)", screen);

        screen = app.Run("enter Pallet=LP00000123");
        Assert.Contains("[CI]\nAbierto\nLP00000123\nMUE-01\n", screen);
        Assert.Contains("1) 7701001 | 24.0 | UND | Café molido 500 g", screen);
        Assert.Contains("2) 7701002 | 12.0 | UND | Arroz 1 kg", screen);
        Assert.Contains("Relocate LP00000123 to\n[...]\nA-02-01\n", screen);
    }

    [Fact]
    public void ChangingTheLocationMovesThePutawayAndAnotherCodeIsRefused()
    {
        using var app = Putaway();
        // Changing the location stores the new location id on the putaway row and its code in the
        // task notes.
        var screen = app.Run("tap Localización\nenter Confirme la ubicación=B-01-01");
        Assert.Contains("Relocate  to B-01-01\n[...]\nB-01-01\n", screen);
        Assert.Equal(9104, app.Read(s => s.Putaway.Find("CENTRAL", 3001).PwtLocationId));
        Assert.Equal("B-01-01", app.Read(s => s.Tasks.Find("CENTRAL", 1002).TskNotes));

        // The task now expects B-01-01, so the old A-02-01 is refused and pallet LPN 801 stays
        // where it was.
        screen = app.Run("tap ...\nenter Confirme la ubicación=A-02-01");
        Assert.Contains("!! alert \"Alerta\": La ubicación ingresada no coincide con la de la tarea.", screen);
        Assert.Equal(9001, app.Read(s => s.Warehouse.Lpn(801).LocationId));
    }

    [Fact]
    public void StoringPutsThePalletAtItsLocationAndCompletesTheTask()
    {
        using var app = Putaway();
        var screen = app.Run("tap ...\nenter Confirme la ubicación=A-02-01\ntap Almacenar");
        Assert.Contains("!! alert \"Confirmar\": Confirma el almacenamiento del pallet?", screen);

        // Aceptar stores the pallet at the confirmed location, completes the task and drops it
        // from the list.
        screen = app.Run("answer Aceptar");
        Assert.Contains("== Tareas ==", screen);
        Assert.DoesNotContain("Ubicar LPN LP00000123", screen);
        Assert.Equal(9103, app.Read(s => s.Warehouse.Lpn(801).LocationId));
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1002).TskState));
    }

    [Fact]
    public void AnExpiredTokenWhileStoringIsRenewedAndTheStoreAskedAgain()
    {
        using var app = Putaway();
        app.Run("tap ...\nenter Confirme la ubicación=A-02-01\ntap Almacenar");
        // The store clock moves 31 minutes, so the store is sent with an expired token.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));

        // The first Aceptar renews the token and asks again; only the second one stores the
        // pallet.
        Assert.Contains("Confirma el almacenamiento del pallet?", app.Run("answer Aceptar"));
        Assert.Contains("== Tareas ==", app.Run("answer Aceptar"));
        Assert.Equal(9103, app.Read(s => s.Warehouse.Lpn(801).LocationId));
    }

    [Fact]
    public void TappingAnItemOpensTheDetailPage()
    {
        using var app = Putaway();
        var screen = app.Run("tap 7701001");
        Assert.Contains("== Detalle Sku ==", screen);
        Assert.Contains("== Putaway Task ==", app.Run("back"));
    }

    [Fact]
    public void ReadingAnLpnListsWhatTheOrderStillWaitsFor()
    {
        using var app = Outbound();
        var screen = app.Phone.Screen;
        // 10 of 52 units shipped is 19.23 %; with no LPN read, Aceptar is disabled.
        Assert.Contains("Despacho de pedido [1004]\n10.0 / 52.0\n19.23 %\n", screen);
        Assert.Contains("[Aceptar (disabled)]", screen);

        Assert.Contains("!! alert \"Error\": No se encontro informacion para el item seleccionado", app.Run("enter LPN=NOEXISTE"));
        screen = app.Run("answer\nenter LPN=PL7002001");
        Assert.Contains("CI\nAbierto\nPLA-01\n", screen);
        Assert.Contains("1) Sku: 7701001 | Unidades: | entry #2 Unidades:: \"30\" | Descripción: Café molido 500 g", screen);
        Assert.Contains("LoteL-2611 | Caducidad: 2027/11/01", app.Run("choose 2"));

        // With the server stopped, reading an LPN shows an error alert rather than an unhandled
        // app error.
        app.Server.StopAsync().GetAwaiter().GetResult();
        screen = app.Run("enter LPN=PL7002001");
        Assert.Contains("!! alert \"Error:\"", screen);
        Assert.DoesNotContain("!! app error", screen);
    }

    [Fact]
    public void ConfirmingShipsTheUnitsOffTheLpnAndFinishingCompletesTheTask()
    {
        using var app = Outbound();
        // Row 811 ships 20 of its 30 units, leaving 10, and row 812 is emptied; shipped units rise
        // from 10 to 42, which is 80.77 % of 52.
        app.Run("enter LPN=PL7002001\ntype #2=20\ntap Aceptar");
        Assert.Contains("Registro de salida realizado correctamente", app.Run("answer Aceptar"));
        var saved = app.Run("answer Aceptar");
        Assert.Contains("42.0 / 52.0\n80.77 %\n", saved);
        Assert.Contains("[Aceptar (disabled)]", saved);
        Assert.Equal(10, app.Read(s => s.Warehouse.LpnItems.Single(l => l.LpiId == 811).Qty));
        Assert.Equal(0, app.Read(s => s.Warehouse.LpnItems.Single(l => l.LpiId == 812).Qty));

        var screen = app.Run("tap Finalizar Tarea\nanswer Aceptar");
        Assert.Contains("== Tareas ==", screen);
        Assert.DoesNotContain("Despacho pedido 7002", screen);
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1004).TskState));
    }

    [Fact]
    public void AfterAPullToRefreshTheEmptyListLeavesAceptarDisabled()
    {
        using var app = Outbound();
        Assert.Contains("[Aceptar]", app.Run("enter LPN=PL7002001"));
        // Pull-to-refresh clears the read LPN's rows, so Aceptar is disabled again.
        var screen = app.Run("refresh");
        Assert.DoesNotContain("Sku: 7701001", screen);
        Assert.Contains("[Aceptar (disabled)]", screen);
    }

    [Fact]
    public void MoreUnitsThanTheLpnHoldsAreRefusedAndNothingShips()
    {
        using var app = Outbound();
        // 31 is more than row 811's 30 units; the server refuses it, the row keeps 30 and shipped
        // stays at 10.
        app.Run("enter LPN=PL7002001\ntype #2=31\ntap Aceptar");
        Assert.Contains("!! alert \"Error\": se ha presentado un inconveniente", app.Run("answer Aceptar"));
        Assert.Equal(30, app.Read(s => s.Warehouse.LpnItems.Single(l => l.LpiId == 811).Qty));
        Assert.Equal(10, app.Read(s => s.Outbound.Rows.Single().Lines[0].Shipped));
    }
}
