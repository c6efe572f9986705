using Xunit;

namespace Dalvodex.Tests;

/// <summary>Picking: order 7001 of task 1003 (confirms LPN, location and SKU), 7003 of task 1009.</summary>
public class PickingTests
{
    /// <summary>
    /// Labels of the previous, next and read-LPN buttons, which render as single characters; tests
    /// tap and match them through these names.
    /// </summary>
    const string Previous = "\uf104", Next = "\uf105", ReadLpn = "\uf30a";

    /// <summary>Signs in and resumes task 1003 (paused first: a task in progress offers no way in).</summary>
    static AppSession Order()
    {
        var app = AppSession.SignedIn();
        app.Run("tap Tareas\nchoose Picking pedido 7001\nchoose Pausar\nchoose Picking pedido 7001\nchoose Reanudar");
        return app;
    }

    /// <summary>Reads the order's container and opens its current line.</summary>
    static AppSession Pick()
    {
        var app = Order();
        app.Run("enter Codigo=LPN007110\ntap Recoger");
        return app;
    }

    /// <summary>
    /// Fills entries #1 to #3 in that order with the line's LPN, location and SKU, and returns the
    /// screen after the last one.
    /// </summary>
    static string Confirm(AppSession app, string lpn, string location, string sku) =>
        app.Run($"enter #1={lpn}\nenter #2={location}\nenter #3={sku}");

    /// <summary>
    /// Searches the lines of every task; Single throws unless exactly one line has the id, so a
    /// wrong id fails the test instead of reading zero.
    /// </summary>
    static decimal Taken(AppSession app, long line) => app.Read(s => s.Picking.Tasks.SelectMany(t => t.Lines).Single(l => l.TplId == line).QtySelected);
    /// <summary>
    /// Adds up every row for one LPN and item, so units split over several rows, such as one per
    /// serial, count together; no rows gives 0.
    /// </summary>
    static decimal Stock(AppSession app, long lpn, long item) => app.Read(s => s.Warehouse.LpnItems.Where(i => i.LpnId == lpn && i.ItemId == item).Sum(i => i.Qty));

    [Fact]
    public void TheOrderOpensFromItsTaskWithItsTitle()
    {
        using var app = Order();
        var screen = app.Phone.Screen;
        Assert.StartsWith("== Orden de picking ==", screen);
        Assert.Contains("Orden de picking [1003]\nCodigo\nentry #1 Codigo (Ubicación): \"\"", screen);
        Assert.Equal("WP", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));
    }

    [Fact]
    public void ALabelShowsItsCodeLocationStateAndItemsAndAnUnknownOneIsRefused()
    {
        using var app = Order();
        var screen = app.Run("enter Codigo=LPN007101");
        Assert.Contains("LPN007101\nA-02-01\nAbierto\n", screen);
        Assert.Contains("1) Sku: 7701001 | Descripcion: Café molido 500 g", screen);
        Assert.Contains("2) Sku: 7701002 | Descripcion: Arroz 1 kg", screen);
        Assert.Contains("[Recoger ]\n[Cerrar]", screen);

        // The alert for an unknown code must be answered, and the entry is then cleared.
        screen = app.Run("enter Codigo=LPN999999");
        Assert.Contains("!! alert \"Error\": El código de etiqueta (LPN) no existe.", screen);
        Assert.Contains("entry #1 Codigo (Ubicación): \"\"", app.Run("answer"));
    }

    [Fact]
    public void TheOrdersContainersAreListedAndOneIsReadFromTheList()
    {
        using var app = Order();
        var screen = app.Run("tap LPNs");
        Assert.Contains($"1) [{ReadLpn}] | LPN007110 | Abierto", screen);
        Assert.DoesNotContain("Codigo", screen);

        // Tapping the row's read button fills the entry with its code and loads the same card a
        // typed code shows.
        screen = app.Run("tap " + ReadLpn);
        Assert.Contains("entry #1 Codigo (Ubicación): \"LPN007110\"\nLPN007110\nPLA-01\nAbierto\n[Recoger ]", screen);
    }

    [Fact]
    public void PickOpensTheCurrentLineWithItsUnitsPendingAndProgress()
    {
        using var app = Pick();
        var screen = app.Phone.Screen;
        Assert.StartsWith("== Picking ==", screen);
        Assert.Contains("0.0 / 42.0\nLpn: LPN007101\n", screen);
        Assert.Contains("Localizacion: A-02-01\n", screen);
        Assert.Contains("Sku: 7701001\n", screen);
        // The 30 pending units are split with the largest pack first: 2 CAJA of 12 make 24, and
        // the remaining 6 are UND of 1.
        Assert.Contains("Pendiente: 2 CAJA - (12.0)  6 UND - (1.0)", screen);
        Assert.Contains("picker #1 (Tipo): \"UND - (1.0)\"  (UND - (1.0) | CAJA - (12.0))", screen);
        Assert.Contains("1.0 de 3.0", screen);
        Assert.Equal(70011, app.Read(s => s.Picking.Tasks.Single(t => t.TpkId == 7001).TpkCurrentlineId));

        screen = app.Run("tap Lista de picking");
        Assert.Contains("1) 7701001 | 0.0 / 30.0 | (1) | LPN007101 | A-02-01 | Café molido 500 g", screen);
        Assert.Contains("3) 7701003 | 0.0 / 2.0 | (3) | LPN007102 | B-01-01 | Celular A1", screen);
        Assert.Contains("Cant. Orden : 30.0 UND", app.Run("tap Detalle"));
    }

    [Fact]
    public void AWrongLpnAnUnknownSkuAndAnotherLocationAreRefused()
    {
        using var app = Pick();
        Assert.Contains("!! alert \"Alerta\": El LPN ingresado no es correcto", app.Run("enter #1=LPN007102"));
        Assert.Contains("!! alert \"Acción no permitida\": - Codigo de Item no registrado", app.Run("answer\nenter #3=7709999"));
        // Entry #2 only masks the location when it is typed, so the wrong B-01-01 is not refused
        // yet.
        Assert.Contains("entry #2 Confirmar: \"*******\"", app.Run("answer\nenter #1=LPN007101\nenter #2=B-01-01"));

        var screen = app.Run("enter #3=CAF-500\nenter Cantidad=6");
        Assert.Contains("!! alert \"Alerta\": La ubicación ingresada no es correcta", screen);
        Assert.Equal(0, Taken(app, 70011));
    }

    [Fact]
    public void SavingTakesTheStockIntoTheContainerAndMovesToTheNextLine()
    {
        using var app = Pick();
        Confirm(app, "LPN007101", "A-02-01", "7701001");
        // 2 CAJA is 24 units, under the line's 30, so a warning comes before the confirmation and
        // the save needs two Aceptar answers.
        var screen = app.Run("pick Tipo=CAJA\nenter Cantidad=2");
        Assert.Contains("!! alert \"Alerta\": Cantidad menor a la indicada, ¿Desea continuar?", screen);
        Assert.Contains("!! alert \"Confirmar\": Confirmar 2 CAJA - (12.0)", app.Run("answer Aceptar"));

        screen = app.Run("answer Aceptar");
        // 24 of the order's 42 units is 57.14 %, and the task moves on to SKU 7701002 in the same
        // LPN.
        Assert.Contains("57.14 %\n24.0 / 42.0\nLpn: LPN007101\n", screen);
        Assert.Contains("Sku: 7701002\n", screen);
        Assert.Contains("Lote: L-2612", screen);
        Assert.Equal(24, Taken(app, 70011));
        // LPN 7101 held 60 of item 501; taking 24 leaves 36, and those 24 land in the order's
        // container 7110.
        Assert.Equal(36, Stock(app, 7101, 501));
        Assert.Equal(24, Stock(app, 7110, 501));

        Assert.Contains("Pendiente: 6 UND - (1.0)", app.Run("tap " + Previous));
        Assert.Contains("Sku: 7701003\n", app.Run("tap " + Next + "\ntap " + Next));
        Assert.Contains("1) 7701001 | 24.0 / 30.0", app.Run("tap Lista de picking"));
        Assert.Contains("Sku: 7701002\n", app.Run("tap Arroz 1 kg"));
        // Choosing a row in the list makes it the task's current line.
        Assert.Equal(70012, app.Read(s => s.Picking.Tasks.Single(t => t.TpkId == 7001).TpkCurrentlineId));
    }

    [Fact]
    public void EmptyNonNumericZeroAndOverPendingQuantitiesAreRefused()
    {
        using var app = Pick();
        Confirm(app, "LPN007101", "A-02-01", "7701001");
        Assert.Contains("!! alert \"Alerta\": Registre la cantidad", app.Run("enter Cantidad"));
        Assert.Contains("!! alert \"Alerta\": Cantidad no valida", app.Run("answer\nenter Cantidad=abc\nanswer"));
        Assert.Contains("!! alert \"Alerta\": Cantidad no valida", app.Run("answer\nenter Cantidad=0"));
        // 3 CAJA is 36 units, over the 30 pending, so it is refused and the stock stays at 60.
        var screen = app.Run("answer\npick Tipo=CAJA\nenter Cantidad=3");
        Assert.Contains("!! alert \"Alerta\": Cantidad excede la indicada", screen);
        Assert.Equal(0, Taken(app, 70011));
        Assert.Equal(60, Stock(app, 7101, 501));
    }

    [Fact]
    public void TheLastLineCompletesTheOrder()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Cambiar Cliente\npick Selecciona Owners=Comercial del Sur\ntap Localizar\ntap Tareas\nchoose Picking pedido 7003\nchoose Iniciar");
        var screen = app.Run("enter Codigo=LPN007111\ntap Recoger");
        // This order's line asks for no LPN, location or SKU checks, so the quantity goes in
        // straight away.
        Assert.DoesNotContain("Confirmar", screen);
        Assert.Contains("Pendiente: 20 UND - (1.0)", screen);

        // Saving all 20 pending units ends the last line, reports the order complete and returns
        // to the order screen.
        screen = app.Run("enter Cantidad=20\nanswer Aceptar");
        Assert.Contains("!! alert \"Pedido\": La tarea se ha completado exitosamente", screen);
        Assert.Contains("== Orden de picking ==", screen);
        Assert.Equal(20, Taken(app, 70031));
        Assert.Equal(20, Stock(app, 7111, 601));
        Assert.Equal(20, Stock(app, 7103, 601));
    }

    [Fact]
    public void SerialsAndReadCodesHandTheirCountToTheQuantity()
    {
        using var app = Pick();
        // Each valid read adds one record and an unknown code raises an alert; Aceptar then hands
        // the record count to the quantity entry.
        app.Run("tap Menu\nanswer Lectura de Codigos");
        var screen = app.Run("enter Digite=7701001\nenter Digite=7701001\nenter Digite=7709999");
        Assert.Contains("!! alert \"Error\": Codigo no valido!", screen);
        Assert.Contains("2 Registros", screen);
        Assert.Contains("entry #4 Cantidad: \"2\"", app.Run("answer\ntap Aceptar"));

        app.Run($"tap {Next}\ntap {Next}");
        Confirm(app, "LPN007102", "B-01-01", "7701003");
        // A repeated serial is refused; each distinct serial counts as one unit, so two serials
        // give 2 UND and lock the quantity entry.
        screen = app.Run("tap Cantidad\nenter Digite=SN-7001\nenter Digite=SN-7001");
        Assert.Contains("!! alert \"Serial\": El serial ingresado ya existe", screen);
        screen = app.Run("answer\nenter Digite=SN-7002\ntap Aceptar");
        Assert.Contains("!! alert \"Confirmar\": Confirmar 2 UND - (1.0)", screen);
        Assert.Contains("entry #4 Cantidad: \"2\" (disabled)", screen);

        app.Run("answer Aceptar");
        Assert.Equal(2, Taken(app, 70013));
        Assert.Equal(new[] { "SN-7001", "SN-7002" }, app.Read(s => s.Warehouse.LpnItems.Where(i => i.LpnId == 7110 && i.Qty > 0).Select(i => i.Serial).ToArray()));
    }

    [Fact]
    public void TheContainerClosesAtTheOrdersDestinationAndTheTaskFinishes()
    {
        using var app = Order();
        var screen = app.Run("enter Codigo=LPN007110\ntap Cerrar");
        // Closing asks for the order's destination; any other location is refused, and the alert
        // names the expected one.
        Assert.Contains("Confirme la localizacion destino MUE-02", screen);
        screen = app.Run("enter Location=MUE-01\nanswer Aceptar");
        Assert.Contains("!! alert \"Ha ocurrido un error\": La ubicación MUE-01 no es el destino de la orden (MUE-02)", screen);

        screen = app.Run("answer\nenter Location=MUE-02\nanswer Aceptar");
        Assert.Contains("!! alert \"Tarea\": Se ha cerrado exitosamente", screen);
        Assert.Equal(("CL", 9002L), app.Read(s => (s.Warehouse.Lpn(7110).State, s.Warehouse.Lpn(7110).LocationId.Value)));

        screen = app.Run("answer\ntap Finalizar Tarea\nanswer Aceptar");
        Assert.StartsWith("== Tareas ==", screen);
        Assert.DoesNotContain("Picking pedido 7001", screen);
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));
    }

    [Fact]
    public void AFinishThatFailsLeavesTheOrderOpen()
    {
        using var app = Order();
        // With the server stopped, the finish fails, the order screen stays open and the task
        // keeps state WP.
        app.Server.StopAsync().GetAwaiter().GetResult();
        var screen = app.Run("tap Finalizar Tarea\nanswer Aceptar");
        Assert.StartsWith("== Orden de picking ==", screen);
        Assert.Contains("!! alert \"Error:\"", screen);
        Assert.Equal("WP", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));
    }

    [Fact]
    public void ThePagesNothingOpensOpenByTheirRoutes()
    {
        using var app = Pick();
        // Pages opened by route show their own fixed contents, not the loaded order, and raise no
        // alert.
        var screen = app.Run("go PickingTaskTabbedPage");
        Assert.Contains("tab: [Linea Actual] [Detalle] [Lista de Picking]", screen);
        Assert.DoesNotContain("!!", screen);
        Assert.Contains("Lpn: PL124323\nLocalizacion: P20-20-10-2\n", app.Run("back\ngo CurrentLinePickingTaskPage"));
        Assert.Contains("1) Lpn: 123 | Sku: 1234123412 | Descripcion: Test Desc", app.Run("back\ngo ListPickingTasksPage"));
        Assert.Contains("Welcome to Xamarin.Forms!", app.Run("back\ngo ChangeLpnPickingPage"));
        Assert.StartsWith("== Recoger Material ==\n", app.Run("back\ngo ReAsignPickingPage"));
    }
}
