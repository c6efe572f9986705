/*
 * Drives the purchase order screens: listing and searching orders, creating one with a provider
 * found by search, adding lines with lot and dates, and saving, editing and deleting lines. Each
 * test then reads the store to check what was sent. The script constants build on each other. Open
 * reaches the order list, and Plus opens a new record from whichever list is showing. Header fills
 * a complete new order header, and RiceLine adds one rice line and goes back, so Header + RiceLine
 * leaves a new order ready to save.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using System.Globalization;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Purchase orders (Pedidos de Entrada): list, new order, its lines, save and edit.</summary>
public class OrdersTests
{
    const string Open = "tap Funciones\ntap Pedido de Entrada\n";
    /// <summary>
    /// Taps the add button by its glyph, both for a new order from the list and for a new line from
    /// the detail.
    /// </summary>
    const string Plus = "tap \uf067\n";

    /// <summary>A new order's header: document, provider Lácteos de la Sabana, Almacén General.</summary>
    const string Header = Open + Plus + "type Documento No=DOC-77\ntap Buscar\nenter Criterio=sabana\ntap Lácteos de la Sabana\npick Selecciona Almacen=Almacén General\n";

    /// <summary>Adds a line of rice (lot and dates) in a new LPN.</summary>
    const string RiceLine = "tap Detalle\n" + Plus + "tap G\nenter Codigo=ARR-1K\npick Estado=Cuarentena\ntype Lote=L-9\ntype #4=01/05/2024\ntype #5=01/05/2025\ntype Cantidad=10\ntap Aceptar\nback\n";

    [Fact]
    public void OrdersAreListedAndSearched()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Open);
        // Orders are listed with the highest number first, each with an edit icon.
        Assert.Contains("Total Pedidos: 4\n  1) Pedido: 5102 | Documento: FV-5102 | icon:f044\n  2) Pedido: 5101", screen);

        screen = app.Run("enter Buscar=sabana");
        // Searching for part of a provider's name narrows the list to order 5002.
        Assert.Contains("Total Pedidos: 1\n  1) Pedido: 5002 | Documento: FV-5002", screen);

        // Another operator enters an order for the same provider; pulling the list down shows it.
        app.Read(s => s.Inbound.Save(new CreateInboundOrderDto { NodeName = "CENTRAL", OwnerId = 41, DepotId = 31, Order = "DOC-90", Invoice = "FV-90", Date = "14/05/2024", ServiceDate = "14/05/2024", ProviderId = 3, InboundTypeId = 1 }));
        // Pulling to refresh reloads the list and shows order 6002, created directly in the store.
        Assert.Contains("Total Pedidos: 2\n  1) Pedido: 6002 | Documento: FV-90", app.Run("refresh"));
    }

    [Fact]
    public void ANewOrderStartsTodayAndTakesAProviderFromTheSearch()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Open + Plus);
        // Both the order date and the service date start as today.
        Assert.Contains($"date #1 Fecha Pedido:: {DateTime.Today:yyyy-MM-dd}\nFecha de Servicio:\ndate #2 Fecha de Servicio:: {DateTime.Today:yyyy-MM-dd}", screen);
        Assert.Contains("picker #1 Selecciona Almacen (Seleccionar): \"\"  (Almacén General | Almacén de Devoluciones)", screen);

        screen = app.Run("tap Buscar");
        Assert.Contains("Total Proveedores: 22\n  1) Agroindustrias del Norte | Dirección: Calle 10 # 5-00 | Ciudad: Bogotá", screen);
        // Providers come 19 to a page, so 1 de 19 means rows 1 to 19 of 22 are shown.
        Assert.Contains("1 de 19\nCantidad total: 22", screen);

        screen = app.Run("tap \uf061");
        // The next page starts at 20 and numbers its three rows from 1 again.
        Assert.Contains("20 de 22", screen);
        Assert.Contains("  3) Vidrios y Envases", screen);

        screen = app.Run("tap Vidrios y Envases");
        // Choosing a provider fills the header's Proveedor field.
        Assert.Contains("entry #5 Proveedor:: \"Vidrios y Envases\"", screen);
    }

    [Fact]
    public void ALineNeedsAKnownItemAndJoinsTheDetail()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Header + "tap Detalle\n" + Plus + "enter Codigo");
        // An empty code and an unknown code are each reported before anything else is checked.
        Assert.Contains("!! alert \"Alerta\": Es necesario ingresar un Sku", screen);
        Assert.Contains("!! alert \"Alerta\": No se ha encontrado resultados...", app.Run("answer\nenter Codigo=NOPE"));

        screen = app.Run("answer\ntap G\nenter Codigo=ARR-1K");
        // G fills the new line's LPN with LPN000100, and the rice item's quality states are
        // offered.
        Assert.Contains("entry #1 (Lpn): \"LPN000100\"", screen);
        Assert.Contains("Sku:\n7701002\nDescripción:\nArroz 1 kg\n", screen);
        Assert.Contains("(Disponible | Cuarentena | Averiado)", screen);

        // The lot is checked first when accepting.
        Assert.Contains("!! alert \"Alerta\": Es necesario ingresar el lote", app.Run("tap Aceptar"));
        // A phone set to a culture with another calendar (Thai) still compares the dates as typed.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("th-TH");
        try { screen = app.Run("answer\npick Estado=Cuarentena\ntype Lote=L-9\ntype #4=01/05/2030\ntype #5=01/05/2031\ntype Cantidad=10\ntap Aceptar"); }
        finally { CultureInfo.DefaultThreadCurrentCulture = null; }
        // A manufacture date in 2030 is refused as later than today.
        Assert.Contains("La fecha de fabricación no puede ser mayor a la fecha actual", screen);
        screen = app.Run("answer\ntype #4=01/05/2024\ntype #5=01/05/2025\ntap Aceptar\nback");
        // Valid dates add the line, and back shows it in the detail with a delete icon.
        Assert.Contains("Total: 1\n  1) Sku: 7701002 | Descripcion: Arroz 1 kg | icon:f1f8", screen);

        // With the server gone the lookup fails: the loading dialog closes and the user is told.
        app.Server.StopAsync().GetAwaiter().GetResult();
        screen = app.Run(Plus + "enter Codigo=ARR-1K");
        Assert.DoesNotContain("(loading:", screen);
        Assert.Contains("!! alert \"Error\": No se pudo obtener los datos", screen);
    }

    [Fact]
    public void SavingSendsTheOrderWithItsLines()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Header + RiceLine + "tap Guardar");
        // The new order is saved as number 6002, and the list grows to 5.
        Assert.Contains("!! alert \"Pedido\": Pedido No 6002 guardado con exito", screen);
        screen = app.Run("answer");
        Assert.Contains("Total Pedidos: 5\n  1) Pedido: 6002", screen);

        var (order, lines) = app.Read(s => (s.Inbound.Order("CENTRAL", 6002), s.Inbound.LinesOf(6002)));
        // Lácteos de la Sabana is provider 3. The order is saved with inbound type 1 and state PE.
        Assert.Equal(("DOC-77", 3L, 1L, "PE"), (order.Order, order.ProviderId.Value, order.InboundTypeId, order.State));
        var line = Assert.Single(lines);
        // Cuarentena is stored as quality state 2, and the line keeps its lot and LPN.
        Assert.Equal((502L, 10m, 2L, "L-9", "LPN000100"), (line.ItemId, line.Qty, line.QaStateId.Value, line.Lot, line.LpnCode));
        // The expiry typed as 01/05/2025 is read day first, as 1 May 2025.
        Assert.Equal(new DateTime(2025, 5, 1), line.ExpiryDate);
    }

    [Fact]
    public void AnIncompleteHeaderIsNotSent()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Open + Plus + "type Documento No=DOC-78\ntap Guardar");
        // Only the missing provider and warehouse are listed. The typed document number is not.
        Assert.Contains("!! alert \"Alerta, llenar siguientes campos\": - Proveedor \n- Almacen", screen);
        Assert.DoesNotContain("Documento No \n", screen);
        // The incomplete order was never stored.
        Assert.DoesNotContain("DOC-78", app.Read(s => s.Inbound.Orders.Select(o => o.Order).ToList()));
    }

    [Fact]
    public void AnOrderIsEditedWithItsLines()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Open + "enter Buscar=DOC-5101\ntap icon:f044");
        // The edit icon opens the order with its saved header filled in.
        Assert.Contains("Pedido No:\n5101\nDocumento No:\nentry #1 Documento No:: \"DOC-5101\"", screen);
        Assert.Contains("picker #1 Selecciona Almacen (Seleccionar): \"Almacén General\"", screen);

        screen = app.Run("type Factura No=FV-9999\ntap Detalle");
        // The order's two existing lines load into the detail.
        Assert.Contains("Total: 2\n  1) Sku: 7701001", screen);
        // The token has expired by the save: it is renewed and the save sent again.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        screen = app.Run("tap Guardar\nanswer");
        Assert.Contains("1) Pedido: 5101 | Documento: FV-9999", screen);
        // The invoice change is saved, and both lines are kept.
        Assert.Equal(("FV-9999", 2), app.Read(s => (s.Inbound.Order("CENTRAL", 5101).Invoice, s.Inbound.LinesOf(5101).Count)));
    }

    [Fact]
    public void ADeletedLineLeavesTheOrderOnSave()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run(Open + "enter Buscar=DOC-5101\ntap icon:f044\ntap Detalle\ntap icon:f1f8");
        // The line's delete icon asks for confirmation first, naming its SKU.
        Assert.Contains("!! alert \"Alerta\": ¿Está seguro de que desea eliminar esta orden 7701001?", screen);

        screen = app.Run("answer Aceptar");
        Assert.Contains("(toast: Eliminado exitosamente)", screen);
        // Only the rice line is left in the detail.
        Assert.Contains("Total: 1\n  1) Sku: 7701002", screen);

        app.Run("tap Guardar\nanswer");
        Assert.Equal(102L, app.Read(s => Assert.Single(s.Inbound.LinesOf(5101)).IolId));
    }
}
