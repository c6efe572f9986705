/*
 * Drives the inventory count of task 1005 and the recount of task 1006. Count signs in and starts
 * the count task. Its three locations, A-01-01, A-02-01 and C-01-01, are walked with the Next and
 * Previous glyphs while tests count lines, add counts the task did not list, read codes, and list
 * or delete counts. AddCount writes count rows straight into the store, so the list and delete
 * screens have data without going through the form. Several tests move the store clock on 31
 * minutes at a chosen step to expire the token, then check that the call still goes through.
 */
using Dalvodex.Stubs.Api.Store;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Inventory count (task 1005, WC) and recount (task 1006, WR).</summary>
public class InventoryTests
{
    /// <summary>
    /// The script taps buttons by their glyph text. These match the location arrows, and the line
    /// arrows that share them are reached by index.
    /// </summary>
    const string Next = "\uf061", Previous = "\uf060";

    /// <summary>Signs in and starts the count task: its first location, A-01-01.</summary>
    static AppSession Count()
    {
        var app = AppSession.SignedIn();
        // Starting the task moves it to WP and opens it on its first location.
        app.Run("tap Tareas\nchoose Conteo inventario\nchoose Iniciar");
        return app;
    }

    /// <summary>
    /// Read is used here to write: the lambda adds the row and returns 0 only because Read expects
    /// a value.
    /// </summary>
    static void AddCount(AppSession app, long locationId, long itemId, decimal qty) => app.Read(s =>
    {
        s.Inventory.Counts.Add(new InvCountRow { InvcId = s.Inventory.Counts.Select(c => c.InvcId).DefaultIfEmpty().Max() + 1, InvtId = 4001, IntlId = locationId == 9101 ? 1 : 2, LocationId = locationId, LpnId = 1, ItemId = itemId, Qty = qty, QaStateId = 1 });
        return 0;
    });

    [Fact]
    public void TheCountTaskOpensOnItsFirstLocationWithTheStockAndUnits()
    {
        using var app = Count();
        var screen = app.Phone.Screen;
        Assert.StartsWith("== Inventario ==", screen);
        // 1 de 3 numbers the locations. The later 1 de 2 numbers the lines at this location.
        Assert.Contains("A-01-01\n1 de 3\n", screen);
        Assert.Contains("Sku:\n7701001\nDescipción:\nCafé molido 500 g\nCantidad Registrada\n4 - CAJA\n", screen);
        Assert.Contains("Lpn:\nLPN000001\n", screen);
        // The unit picker lists UND with its factor of 1 and CAJA with its factor of 12.
        Assert.Contains("picker #1 Tipo: \"UND - (1", screen);
        Assert.Contains("CAJA - (12", screen);
        Assert.Contains("1 de 2\n", screen);
        Assert.Equal("WP", app.Read(s => s.Tasks.Rows.Single(t => t.TskId == 1005).TskState));
    }

    [Fact]
    public void ArrowsMoveBetweenLinesAndLocationsAndTheViewShowsCards()
    {
        using var app = Count();
        // The line arrows share the location arrows' glyphs: the fifth button is the next line.
        var screen = app.Run("tap #5");
        // The second line is rice, registered as 1 BULTO with lot L-2611.
        Assert.Contains("Arroz 1 kg\nCantidad Registrada\n1 - BULTO\n", screen);
        Assert.Contains("L-2611", screen);
        Assert.Contains("2 de 2\n", screen);

        // The Next glyph moves to the next location, A-02-01.
        screen = app.Run("tap " + Next);
        Assert.Contains("A-02-01\n2 de 3\n", screen);
        Assert.Contains("Queso campesino 2 kg", screen);
        // The operator's position is stored as a zero-based index, so the second location is 1.
        Assert.Equal(1, app.Read(s => s.Inventory.InvTasks.Single().Positions["operador"]));

        Assert.Contains("A-01-01\n1 de 3\n", app.Run("tap " + Previous));
        screen = app.Run("tap Cambiar Vista");
        // Cambiar Vista shows each line of the location as a card with its own quantity entry.
        Assert.Contains("1) Lpn: LPN000001 | Descripción: Café molido 500 g | Cantidad: | entry #1 Cantidad:: \"4\" | [Aceptar]", screen);
        Assert.Contains("2) Lpn: LPN000001 | Descripción: Arroz 1 kg", screen);
    }

    [Fact]
    public void CountingALineSendsThePacksOfTheChosenUnitAndMovesToTheNextLine()
    {
        using var app = Count();
        // Accepting with no quantity is refused before anything is sent.
        Assert.Contains("!! alert \"Acción no permitida\": Ingrese la cantidad", app.Run("tap Aceptar"));

        // Tipo 2 is CAJA, so the confirmation reads 3 CAJA.
        var screen = app.Run("answer\ntype Cantidad=3\npick Tipo=2\ntap Aceptar");
        Assert.Contains("!! alert \"Confirmar\": Confirmar \n3 CAJA!", screen);
        // The token has expired by the confirmation: it is renewed and the count sent again.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        screen = app.Run("answer Aceptar");
        // Once saved, the screen moves on to the next line, rice.
        Assert.Contains("Arroz 1 kg", screen);

        var count = app.Read(s => s.Inventory.Counts.Single());
        // The stored quantity is converted to base units: 3 CAJA × 12 = 36, for item 501 at
        // location 9101 in LPN 1.
        Assert.Equal((4001L, 9101L, 1L, 1L, 501L, 36m, 1L), (count.InvtId, count.LocationId, count.LpnId, count.LpiId, count.ItemId, count.Qty, count.QaStateId));
    }

    [Fact]
    public void ACardOrALineInOneUnitCountsTheTypedQuantity()
    {
        using var app = Count();
        // A-02-01 holds cheese (item 504), whose line takes its quantity in UND only.
        app.Run("tap " + Next);
        // Typing straight into the UND field confirms the typed 11 unchanged.
        var screen = app.Run("type UND=11\ntap Aceptar");
        Assert.Contains("Confirmar 11 UND!", screen);
        app.Run("answer Aceptar\ntap Cambiar Vista");

        // A card's quantity is also sent as typed: 10.
        screen = app.Run("type 1=10\ntap Aceptar");
        Assert.Contains("Confirmar 10 UND!", screen);
        app.Run("answer Aceptar");
        // Both counts are stored for item 504 in the order they were made: 11, then 10.
        Assert.Equal(new[] { 11m, 10m }, app.Read(s => s.Inventory.Counts.Where(c => c.ItemId == 504).Select(c => c.Qty).ToArray()));
    }

    [Fact]
    public void ACountAtALocationNoLongerActiveIsRefused()
    {
        using var app = Count();
        // Deactivating location 9101 after the page has loaded makes the server refuse the count.
        app.Read(s => s.Warehouse.Location(9101).State = "IN");
        var screen = app.Run("type Cantidad=1\npick Tipo=2\ntap Aceptar\nanswer Aceptar");
        Assert.Contains("!! alert \"Ha ocurrido un error\": La ubicación 9101 no existe en la tarea 1005", screen);
        // The page stays on the coffee line and nothing is stored.
        Assert.Contains("Café molido 500 g", screen);
        Assert.Empty(app.Read(s => s.Inventory.Counts));
    }

    [Fact]
    public void MarkingALocationEmptyIsRecorded()
    {
        using var app = Count();
        var screen = app.Run($"tap {Next}\ntap {Next}");
        // The third location has no lines, so Cambiar Vista is disabled and only the empty
        // checkbox applies.
        Assert.Contains("C-01-01\n3 de 3\n", screen);
        Assert.Contains("[Cambiar Vista (disabled)]", screen);
        Assert.Contains("check #1 Ubicación Vacia: [ ]", screen);

        Assert.Contains("check #1 Ubicación Vacia: [x]", app.Run("toggle Ubicación Vacia"));
        Assert.Equal("Y", app.Read(s => s.Inventory.Lines.Single(l => l.IntlId == 3).Empty));
    }

    [Fact]
    public void AddingACountTheTaskDidNotListRecordsWhatWasEnteredWithTheLpn()
    {
        using var app = Count();
        // Adicionar opens the add form with the current location filled in, and G generates
        // LPN000100.
        var screen = app.Run("tap Menu\nanswer Adicionar\ntap G");
        Assert.Contains("entry #1: \"A-01-01\"", screen);
        Assert.Contains("entry #2 (Lpn): \"LPN000100\"", screen);

        // The token expires before the code is read: the item's units load once it is renewed.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        // Field 6 takes the manufacture date and field 7 the expiry date.
        screen = app.Run("enter Codigo=ARR-1K\ntype Cantidad=1\npick Tipo=2\npick Estado=Cuarentena\ntype Lote=L-9\ntype 6=01/02/2026\ntype 7=01/02/2027\ntap Aceptar");
        Assert.Contains("Esta seguro que desea confirmar el LPN", screen);
        // Three dialogs follow in turn: the LPN confirmation, the quantity confirmation, then the
        // saved alert.
        Assert.Contains("Confirmar \n1 BULTO!", app.Run("answer Aceptar"));
        Assert.Contains("!! alert \"Alerta\": Entrada guardada con exito", app.Run("answer Aceptar"));

        var count = app.Read(s => s.Inventory.Counts.Single());
        // 1 BULTO of rice is stored as 24 units. The dates are stored as the typed text, and
        // Cuarentena is quality state 2.
        Assert.Equal((502L, 24m, "L-9", "01/02/2026", "01/02/2027", 2L), (count.ItemId, count.Qty, count.Lot, count.CreatedDate, count.ExpDate, count.QaStateId));
        var lpn = app.Read(s => s.Warehouse.Lpn(count.LpnId));
        // The generated LPN is created at the count's location, 9101.
        Assert.Equal(("LPN000100", 9101L), (lpn.Code, lpn.LocationId));
    }

    [Fact]
    public void AddingACountChecksTheFormInOrderAndRefusesAnUnknownCode()
    {
        using var app = Count();
        // Checks run in order: LPN, known code, quality state, quantity, lot, manufacture date,
        // then expiry after manufacture.
        Assert.Contains("Es necesario ingresar el Lpn", app.Run("tap Menu\nanswer Adicionar\ntap Aceptar"));
        var screen = app.Run("answer\ntype Lpn=LPN000001\nenter Codigo=NOEXISTE");
        Assert.Contains("!! alert \"Alerta\": El código ingresado no existe", screen);

        app.Run("answer\nenter Codigo=ARR-1K");
        Assert.Contains("Es necesario seleccionar el estado de calidad", app.Run("tap Aceptar"));
        Assert.Contains("Es necesario ingresar la cantidad", app.Run("answer\npick Estado=Disponible\ntap Aceptar"));
        Assert.Contains("Es necesario ingresar el lote", app.Run("answer\ntype Cantidad=2\ntap Aceptar"));
        Assert.Contains("Es necesario ingresar la fecha de fabricación", app.Run("answer\ntype Lote=L-1\ntap Aceptar"));
        screen = app.Run("answer\ntype 6=01/02/2026\ntype 7=01/01/2026\ntap Aceptar");
        Assert.Contains("La fecha de vencimiento debe ser mayor a la de fabricación", screen);
        screen = app.Run("answer\ntype 6=0102\ntap Aceptar");
        // A date with no slashes ends in an alert carrying this message rather than an app error.
        Assert.Contains("!! alert \"Alerta\": Index was outside the bounds of the array.", screen);
        Assert.DoesNotContain("!! app error", screen);
        // No step of the refused form stored a count.
        Assert.Empty(app.Read(s => s.Inventory.Counts));
    }

    [Fact]
    public void ASerialItemIsCountedByItsSerials()
    {
        using var app = Count();
        var screen = app.Run("tap Menu\nanswer Adicionar\ntype Lpn=LPN000001\nenter Codigo=CEL-A1");
        // A serial item opens serial entry instead of taking a typed quantity.
        Assert.StartsWith("== Números de Serie ==", screen);
        screen = app.Run("enter 1=SN-0001\nenter 1=SN-0009\ntap Aceptar");
        // Two serials fix UND at 2 and make it read-only.
        Assert.Contains("entry #4 UND: \"2\" (read-only)", screen);
        app.Run("pick Estado=Disponible\nanswer Aceptar\nanswer Aceptar");

        var count = app.Read(s => s.Inventory.Counts.Single());
        Assert.Equal((503L, 2m), (count.ItemId, count.Qty));
        // The stored count keeps its serials along with the quantity of 2.
        Assert.Contains("SN-0009", count.Serials);
    }

    [Fact]
    public void TheLocationsCountsAreListedAndOneCanBeDeleted()
    {
        using var app = Count();
        AddCount(app, 9101, 501, 12);
        AddCount(app, 9103, 504, 5);
        var screen = app.Run("tap Menu\nanswer Conteos en la ubicación");
        // Only counts at the current location 9101 are listed. The cheese count at 9103 does not
        // appear.
        Assert.Contains("1) Lpn: 1 | Descripción: Café molido 500 g | Cantidad: 12", screen);
        Assert.DoesNotContain("Queso", screen);

        Assert.Contains("¿Esta seguro de borrar el conteo selecionado?", app.Run("tap Eliminar"));
        screen = app.Run("answer Aceptar");
        Assert.Contains("!! alert \"Mensaje\": Conteo borrado correctamente!", screen);
        Assert.DoesNotContain("Café molido", screen);
        // Deleting removed the coffee count and left the cheese count.
        Assert.Equal(504, app.Read(s => s.Inventory.Counts.Single().ItemId));

        // A deletion refused for an expired token is sent again once the token is renewed.
        AddCount(app, 9101, 502, 3);
        // Closing the message and reopening the list loads the newly added count.
        app.Run("answer\nback\ntap Menu\nanswer Conteos en la ubicación");
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        Assert.Contains("!! alert \"Mensaje\": Conteo borrado correctamente!", app.Run("tap Eliminar\nanswer Aceptar"));
        // The second deletion also removed only the row at 9101.
        Assert.Equal(504, app.Read(s => s.Inventory.Counts.Single().ItemId));
    }

    [Fact]
    public void TheTasksLocationsAreListedWithWhatWasCounted()
    {
        using var app = Count();
        AddCount(app, 9101, 501, 12);
        app.Read(s => s.Inventory.Lines.Single(l => l.IntlId == 3).Empty = "Y");
        var screen = app.Run("tap Menu\nanswer Lista de Ubicaciones");
        Assert.StartsWith("== Lista de Ubicaciones ==", screen);
        // A-01-01 shows its counted 12.
        Assert.Contains("1) A-01-01 | 12", screen);
        // A-02-01 has no counts, so no quantity follows it.
        Assert.Contains("2) A-02-01\n", screen);
        // C-01-01 was marked empty, so it shows 0.
        Assert.Contains("3) C-01-01 | 0", screen);
    }

    [Fact]
    public void CodeReadingCountsTheSkuReadsAndTheCountIsTheFormsQuantity()
    {
        using var app = Count();
        // At A-02-01 two cheese reads count, and the coffee code is refused as not belonging to
        // the line.
        var screen = app.Run($"tap {Next}\ntap Menu\nanswer Lectura de Codigos\nenter 1=7701004\nenter 1=7701004\nenter 1=7701001");
        Assert.Contains("!! alert \"Error\": Codigo no valido!", screen);
        Assert.Contains("2 Registros", screen);

        screen = app.Run("answer\ntap Aceptar");
        // The number of reads, 2, becomes the UND quantity on the form.
        Assert.Contains("entry #1 UND: \"2\"", screen);
        Assert.Contains("Confirmar 2 UND!", app.Run("tap Aceptar"));
        app.Run("answer Aceptar");
        Assert.Equal((504L, 2m), app.Read(s => (s.Inventory.Counts.Single().ItemId, s.Inventory.Counts.Single().Qty)));
    }

    [Fact]
    public void TheRecountRecordsBothQuantitiesAndCompletesTheTask()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Tareas\nchoose Reconteo\nchoose Reanudar");
        // Resuming shows the recount's location, LPN, SKU and description.
        Assert.Contains("Inventario [1006]\nLocation: B-01-01\nLpn: LPN000005\nSku: 7701001\nDescripcion: Café molido 500 g\n", screen);
        Assert.Contains("!! alert \"Error\": Es necesario ingresar la cantidad", app.Run("tap Aceptar"));

        screen = app.Run("answer\ntap #1");
        // Tapping #1 shows a CAJA entry followed by UND.
        Assert.Contains("entry #2 CAJA: \"\"\nUND\n", screen);
        screen = app.Run("type 2=3\nenter Cantidad=4");
        // The confirmation shows 4 CAJA plus 3 UND.
        Assert.Contains("Confirmar \n4 CAJA\n3", screen);
        Assert.Contains("Tarea confirmada correctamente!", app.Run("answer Aceptar"));
        screen = app.Run("answer");
        Assert.StartsWith("== Tareas ==", screen);
        Assert.DoesNotContain("Reconteo", screen);
        // Both quantities are stored as one total: 4 × 12 + 3 = 51. The task completes as CP and
        // leaves the list.
        Assert.Equal((51m, "CP"), app.Read(s => (s.Inventory.Recounts.Single().Qty.Value, s.Tasks.Rows.Single(t => t.TskId == 1006).TskState)));
    }

    [Fact]
    public void ARefusedRecountKeepsThePageOpen()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Tareas\nchoose Reconteo\nchoose Reanudar");
        // Setting a quantity on the recount line beforehand makes the server treat it as already
        // counted.
        app.Read(s => s.Inventory.Recounts.Single().Qty = 60);
        var screen = app.Run("enter Cantidad=5\nanswer Aceptar");
        Assert.Contains("!! alert \"Ha ocurrido un error\": La línea de reconteo 4101 ya fue contada", screen);
        // After the refusal the recount page stays open, and the task stays WP.
        Assert.Contains("== Tarea de Reconteo ==", app.Run("answer"));
        Assert.Equal("WP", app.Read(s => s.Tasks.Rows.Single(t => t.TskId == 1006).TskState));
    }
}
