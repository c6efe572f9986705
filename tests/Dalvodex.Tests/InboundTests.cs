/*
 * Drives the receiving screen of task 1001 from start to end. Receipt signs in and opens the task,
 * optionally changing the store first. Each test then reads codes, fills the quality state, lot,
 * dates and quantity, and checks both the dialogs and the rows the store ends up with. Generated
 * LPN codes come from the warehouse counter NextLpnNumber, so the first G tapped in a fresh
 * session yields LPN000100. Lpn reads a container row by code so tests can check its location and
 * state after closing.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Stubs.Api.Store;
using System.Globalization;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Inbound receipt of task 1001, order 5001.</summary>
public class InboundTests
{
    /// <summary>Signs in (after setting up the store), starts task 1001 and answers its screen.</summary>
    static AppSession Receipt(out string screen, Action<DalvodexStore> setUp = null)
    {
        // Starts without signing in, because setUp has to change the store before the first
        // screens load their data.
        var app = AppSession.Start();
        // setUp runs while the store's Gate object is locked. With no setUp nothing changes.
        lock (app.Store.Gate) setUp?.Invoke(app.Store);
        // screen receives what the task page shows right after Iniciar, including any alert raised
        // while it loads.
        screen = app.Run("type Usuario=operador\ntype Contraseña=1234\ntap Ingresar\ntap Localizar\ntap Tareas\ntap Recibo OC-5001\ntap Iniciar");
        return app;
    }

    static LpnRow Lpn(AppSession app, string code) => app.Read(s => s.Warehouse.LpnByCode("CENTRAL", code));

    [Fact]
    public void OpeningGivesAnLpnCodeAndReadingACodeShowsWhatTheItemAsks()
    {
        using var app = Receipt(out var screen);
        Assert.StartsWith("== Inbound Task ==", screen);

        // G fills the LPN field with the next generated code and moves the counter from 100 to
        // 101.
        Assert.Contains("entry #1 (Lpn): \"LPN000100\"", app.Run("tap G"));
        Assert.Equal(101, app.Read(s => s.Warehouse.NextLpnNumber));
        // X empties the LPN field.
        Assert.Contains("entry #1 (Lpn): \"\"", app.Run("tap X"));

        Assert.Contains("(toast: No se ha encontrado codigo)", app.Run("enter Codigo=9999999"));
        // ARR-1K is a secondary code, and it finds the rice item.
        screen = app.Run("enter Codigo=ARR-1K");
        Assert.Contains("Arroz 1 kg", screen);
        // Rice starts as Disponible with lot L-2612 and a quantity of 24. It asks for an expiry
        // date and no weight.
        Assert.Contains("picker #1 Estado: (Seleccionar): \"Disponible\"  (Disponible | Cuarentena | Averiado)", screen);
        Assert.Contains("entry #4 Lote:: \"L-2612\"", screen);
        Assert.Contains("Fecha de Vencimiento:", screen);
        Assert.Contains("entry #3: \"24\"", screen);
        Assert.DoesNotContain("Peso:", screen);
    }

    [Fact]
    public void ASkuChosenFromTheOrderTakesItsSerialsWithinTheOrderedQuantity()
    {
        using var app = Receipt(out _);
        // The asterisk opens the list of the order's SKUs, four in all.
        var screen = app.Run("tap *");
        Assert.Contains("Total Sku:\n4\n", screen);
        screen = app.Run("enter Buscar=Celular");
        Assert.Contains("1) Sku: | 7701003 | Sku2: | CEL-A1 | Descripcion: | Celular A1", screen);

        // Picking the phone SKU opens serial entry, because the item is taken by serial.
        screen = app.Run("tap Celular A1");
        Assert.StartsWith("== Números de Serie ==", screen);
        Assert.Contains("(toast: El serial está vacío)", app.Run("enter #1="));
        // An empty serial raises a toast, and a repeated serial raises an alert and is not added
        // again.
        Assert.Contains("!! alert \"Serial\": El serial ingresado ya existe", app.Run("enter #1=SN-1\nenter #1=SN-1"));
        screen = app.Run("answer\nenter #1=SN-2\nenter #1=SN-3\nenter #1=SN-4");
        // The fourth serial goes over the ordered quantity of 3, so the list keeps only SN-1 to
        // SN-3.
        Assert.Contains("No se puede exceder el límite  de cantidad (3", screen);
        Assert.Contains("3) {\"Serial\":\"SN-3\"}", screen);

        screen = app.Run("answer\ntap Aceptar");
        Assert.Contains("entry #2 (Codigo): \"7701003\"", screen);
        // Accepting carries the code back, and the quantity is fixed at the serial count of 3 and
        // disabled.
        Assert.Contains("entry #3 UND: \"3\" (disabled)", screen);
    }

    [Fact]
    public void ACodeReadAfterTheQualityStatesFailedToLoadIsStillSetUp()
    {
        List<TmtQualityState> states = null;
        // The tuple assignment keeps the quality-state list in states and blanks the store's list,
        // so the first load fails.
        using var app = Receipt(out var screen, s => (states, s.Warehouse.QaStates) = (s.Warehouse.QaStates, null));
        Assert.Contains("!! alert \"Error\": No se pudo obtener los datos", screen);
        // Putting the list back lets later reads succeed. The two answers close the error dialogs.
        app.Read(s => s.Warehouse.QaStates = states);
        Assert.StartsWith("== Números de Serie ==", app.Run("answer\nanswer\nenter Codigo=7701003"));
    }

    [Fact]
    public void WithTheImeiFeatureSerialsTakeTwoImeisAndAreReceived()
    {
        // The test turns this feature flag on by setting the value of feature Fod_Id 1 to Y.
        using var app = Receipt(out _, s => s.Features.Values.Single(v => v.Fod_Id == 1).Value = "Y");
        var screen = app.Run("tap G\nenter Codigo=7701003");
        // With the flag on, the serial page asks for two IMEIs as well as the serial.
        Assert.Contains("entry #3 Digite un numero de Imei 2", screen);
        // Leaving both IMEI fields empty is refused with Campos vacios.
        Assert.Contains("Campos vacios", app.Run("enter #1=SN-7\nenter #2=\nenter #3="));
        screen = app.Run("answer\ntype #1=SN-7\ntype #2=35001\nenter #3=35002\ntap Aceptar");
        // One serial with its two IMEIs gives a quantity of 1.
        Assert.Contains("entry #3 UND: \"1\" (disabled)", screen);

        // Aceptar followed by two confirmations saves the line. The generated LPN then holds
        // exactly one item, with serial SN-7.
        Assert.Contains("(toast: Guardado exitosamente)", app.Run("tap Aceptar\nanswer Aceptar\nanswer Aceptar"));
        Assert.Equal("SN-7", app.Read(s => s.Warehouse.Contents(s.Warehouse.LpnByCode("CENTRAL", "LPN000100").LpnId).Single().Serial));
    }

    [Fact]
    public void CountingByReadingHandsTheCountBackAsTheQuantity()
    {
        using var app = Receipt(out _);
        // The code-reading list starts from the quantity already typed, 2.
        var screen = app.Run("enter Codigo=7701001\ntype #3=2\ntap Listado de Codigos");
        Assert.Contains("Capturados:\n2\n", screen);
        // Each further read of the same code adds 1: 2 + 1 + 1 = 4.
        Assert.Contains("Capturados:\n4\n", app.Run("enter #1=7701001\nenter #1=7701001"));
        // A different SKU is refused and not counted.
        Assert.Contains("!! alert \"Error\": Codigo no valido!", app.Run("enter #1=7701002"));

        screen = app.Run("answer\ntap Aceptar");
        Assert.StartsWith("== Inbound Task ==", screen);
        // Accepting returns to the task page with the count of 4 as the quantity.
        Assert.Contains("entry #3: \"4\"", screen);
        // ChangeMaterialPage: nothing navigates to it; it opens by its route.
        Assert.Contains("entry #1 Buscar: \"\"", app.Run("go ChangeMaterialPage"));
    }

    [Fact]
    public void SavingALineChecksItInOrderThenReceivesIntoTheLpn()
    {
        using var app = Receipt(out _);
        // Checks run in a fixed order: LPN first, then manufacture date, then expiry after
        // manufacture, then manufacture not after today.
        var screen = app.Run("enter Codigo=7701002\ntap Aceptar");
        Assert.Contains("!! alert \"Alert\": Es necesario ingresar el Lpn", screen);
        screen = app.Run("answer\ntap G\ntap Aceptar");
        Assert.Contains("Es necesario ingresar la fecha de fabricación", screen);
        // Dates are typed day/month/year, so an expiry of 1 October 2026 comes before a
        // manufacture date of 1 November 2026.
        screen = app.Run("answer\ntype #5=01/11/2026\ntype #6=01/10/2026\ntap Aceptar");
        Assert.Contains("La fecha de vencimiento debe ser mayor a la de fabricación", screen);
        // A phone set to a culture with another calendar (Thai) still compares the dates as typed.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("th-TH");
        try { screen = app.Run("answer\ntype #5=01/11/2030\ntype #6=01/11/2031\ntap Aceptar"); }
        finally { CultureInfo.DefaultThreadCurrentCulture = null; }
        // A manufacture date in 2030 is refused as later than today, even under the Thai culture.
        Assert.Contains("La fecha de fabricación no puede ser mayor a la fecha actual", screen);

        screen = app.Run("answer\ntype #5=01/11/2026\ntype #6=01/11/2027\ntap Aceptar\nanswer Aceptar");
        // The first Aceptar answers the LPN confirmation. The quantity confirmation that follows
        // shows rice's 24 units.
        Assert.Contains("!! alert \"Confirmar\": Confirmar 24 UND!", screen);
        screen = app.Run("answer Aceptar");
        Assert.Contains("(toast: Guardado exitosamente)", screen);
        // After saving, the LPN field keeps LPN000100 for the next line.
        Assert.Contains("entry #1 (Lpn): \"LPN000100\"", screen);

        Assert.Equal(24, app.Read(s => s.Inbound.Lines.Single(l => l.IolId == 2).QtyReceived));
        var held = app.Read(s => s.Warehouse.Contents(s.Warehouse.LpnByCode("CENTRAL", "LPN000100").LpnId).Single());
        // The container holds rice (item 502), 24 units, lot L-2612, and the expiry typed as
        // 01/11/2027, read as 1 November 2027.
        Assert.Equal((502L, 24m, "L-2612", new DateTime(2027, 11, 1)), (held.ItemId, held.Qty, held.Lot, held.ExpiryDate.Value));

        // The order waits for nothing more of this item.
        screen = app.Run("enter Codigo=7701002\ntype #5=01/11/2026\ntype #6=01/11/2027\ntype #3=1\ntap Aceptar\nanswer Aceptar\nanswer Aceptar");
        // All ordered rice is now received, so even 1 more unit is refused by the server against a
        // pending quantity of 0.
        Assert.Contains("!! alert \"Ha ocurrido un error\": LA CANTIDAD 1 SUPERA LO PENDIENTE DE 7701002 EN LA ORDEN (0)", screen);
    }

    [Fact]
    public void TheLpnClosesToAKnownLocationAndThenTheTaskFinishes()
    {
        using var app = Receipt(out _);
        // Receives 6 coffee units into a newly generated LPN so there is something to close.
        app.Run("tap G\nenter Codigo=7701001\ntype #3=6\ntap Aceptar\nanswer Aceptar\nanswer Aceptar");
        var screen = app.Run("tap Cerrar LPN\nenter Location=ZZ-99");
        // A location code the warehouse does not know is refused, and the LPN stays open.
        Assert.Contains("!! alert \"Alert\": La localizacion seleccionada no existe", screen);
        screen = app.Run("answer\nenter Location=MUE-01");
        Assert.Contains("(toast: Lpn cerrado exitosamente.)", screen);
        // MUE-01 is location 9001. Closing moves the LPN there and sets its state to CL.
        Assert.Equal((9001L, "CL"), (Lpn(app, "LPN000100").LocationId.Value, Lpn(app, "LPN000100").State));

        screen = app.Run("tap Finalizar Tarea\nanswer Aceptar");
        Assert.StartsWith("== Tareas ==", screen);
        // Finishing returns to the task list, which now shows 6 tasks and no longer shows this
        // receipt.
        Assert.Contains("Total Tareas: 6", screen);
        Assert.DoesNotContain("Recibo OC-5001", screen);
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1001).TskState));
    }

    [Fact]
    public void AnLpnClosesToTheRackPositionBuiltFromItsHeightAndPositionLabels()
    {
        // Adds a rack location with code R-4-15-2, so the scanned labels have a location to
        // resolve to.
        using var app = Receipt(out _, s => s.Warehouse.Locations.Add(new LocationRow { LocId = 9105, Node = "CENTRAL", DepotId = 31, Code = "R-4-15-2", Type = "RACK" }));
        app.Run("tap G\nenter Codigo=7701001\ntype #3=6\ntap Aceptar\nanswer Aceptar\nanswer Aceptar\ntap Cerrar LPN");
        // The height label is read first; the position label is read after it into the same field.
        Assert.DoesNotContain("!! alert", app.Run("enter Location=R-4-2"));
        // The second read, taken after the first in the same field, closes the LPN to the added
        // location 9105.
        Assert.Contains("(toast: Lpn cerrado exitosamente.)", app.Run("enter Location=R-4-2(91)15"));
        Assert.Equal((9105L, "CL"), (Lpn(app, "LPN000100").LocationId.Value, Lpn(app, "LPN000100").State));
    }
}
