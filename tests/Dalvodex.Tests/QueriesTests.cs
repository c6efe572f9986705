/*
 * Covers the query screens: a location's stock cards, an LPN's card, and the serial or SKU search
 * with its paging and row selection. Search opens the search page, and Menu opens its actions,
 * which need at least one ticked row. Ticked rows can be relocated to another location or
 * transferred into another LPN. Each test checks the server's alerts and the locations and
 * quantities stored afterwards.
 */
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Queries: location, LPN, search by serial/SKU, and relocating or transferring its selection.</summary>
public class QueriesTests
{
    const string Search = "tap Consultas\ntap Serial / Referencia\n";
    /// <summary>The search's menu: its first toolbar item, only an icon.</summary>
    const string Menu = "tap toolbar#1";

    [Fact]
    public void ALocationShowsItsStockInCards()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Consultas");
        Assert.Contains("Ubicación\nLPN\nSerial / Referencia\n", screen);

        screen = app.Run("tap Ubicación\nenter Ubicación=A-01-01\nchoose 2");
        Assert.Contains("Ubicacion: Pasillo A, módulo 1, nivel 1", screen);
        Assert.Contains("1) Lpn: LPN000001 | Sku: 7701001 | Descripción: Café molido 500 g\n", screen);
        Assert.Contains("2) Lpn: LPN000001 | Sku: 7701002 | Descripción: Arroz 1 kg | Reserva: 0.0 | Estado: Disponible | Unidades: 24.0 | Lote: L-2611", screen);

        // An unknown location shows no card and no alert.
        screen = app.Run("enter Ubicación=ZZZ");
        Assert.DoesNotContain("Ubicacion:", screen);
        Assert.Contains("entry #1 Codigo (Ubicación): \"***\"", screen);

        // C-02-02 is a known location with no stock, so the query reports nothing found.
        Assert.Contains("!! alert \"Consultas\": No se encontro ninguna consulta", app.Run("enter Ubicación=C-02-02"));
    }

    [Fact]
    public void AnLpnShowsItsLocationAndItems()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Consultas\ntap LPN\nenter LPN=LPN000001");
        Assert.Contains("LPN000001\nA-01-01\n  1) Sku: 7701001 | Descripcion: Café molido 500 g\n  2) Sku: 7701002", screen);

        Assert.Contains("!! alert \"Error\": El código de etiqueta (LPN) no existe.", app.Run("enter LPN=NOPE"));
        // After the alert, an empty LPN entry clears the card with no new alert.
        screen = app.Run("answer\nenter LPN");
        Assert.DoesNotContain("!!", screen);
        Assert.DoesNotContain("LPN000001", screen);
    }

    [Fact]
    public void AnLpnQueryIsSentAgainAfterTheTokenIsRenewed()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Consultas\ntap LPN");
        // The clock moves 31 minutes first, so the query goes out with an expired token and must
        // be resent after renewal.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        Assert.Contains("LPN000001\nA-01-01\n", app.Run("enter LPN=LPN000001"));
    }

    [Fact]
    public void TheSearchPagesByTwentyAndNeedsAPlaceToLook()
    {
        using var app = AppSession.SignedIn();
        // With the only place to look unticked, the search is refused until it is ticked again.
        var screen = app.Run(Search + "toggle Ubicación\nenter Criterio=7701003");
        Assert.Contains("!! alert \"Consultas\": Tienes que seleccionar alguna opción", screen);

        screen = app.Run("answer\ntoggle Ubicación\nenter Criterio=CEL-A1");
        Assert.Contains("Celular A1\n", screen);
        Assert.Contains("20) Lpn: LPN001101", screen);
        // The search finds 26 rows; the first page holds rows 1 to 20.
        Assert.Contains("1 de 20\nCantidad total: 26", screen);

        // The next page holds the 6 rows left, 21 to 26, numbered from 1 on the page.
        screen = app.Run("tap #3");
        Assert.Contains("21 de 26", screen);
        Assert.Contains("6) Lpn: LPN007102 | Sku: 7701003 | Ubicación: B-01-01", screen);
        Assert.DoesNotContain("7) Lpn", screen);

        // Choosing Ubicación as the search mode narrows the result to the B-01-01 row.
        screen = app.Run("pick Buscador=Ubicación");
        Assert.Contains("1) Lpn: LPN007102 | Sku: 7701003 | Ubicación: B-01-01", screen);

        // Refresh goes back to the first page.
        Assert.Contains("1 de 20", app.Run("refresh"));
    }

    [Fact]
    public void ARowUntickedAfterPagingLeavesTheSelection()
    {
        using var app = AppSession.SignedIn();
        app.Run(Search + "enter Criterio=7701003\ntap icon:f111");
        // After the first row is ticked, paging forward and back keeps it ticked, and unticking it
        // then leaves nothing selected.
        var screen = app.Run("tap #3\ntap #2\ntap icon:f058");
        Assert.Contains("1) Lpn: LPN000002 | Sku: 7701003 | Ubicación: A-01-02 | icon:f111", screen);
        Assert.Contains("(toast: No hay ningún ítem seleccionado)", app.Run(Menu));
    }

    [Fact]
    public void TheSelectedRowsAreRelocatedAndTheSearchShowsThemThere()
    {
        using var app = AppSession.SignedIn();
        // An ampersand goes into item 503's description before the search, and the relocation
        // below must still succeed.
        app.Read(s => s.Warehouse.Item(503).Description = "Celular A1 & funda");
        app.Run(Search + "enter Criterio=7701003");
        Assert.Contains("(toast: No hay ningún ítem seleccionado)", app.Run(Menu));

        // Two icon:f111 taps tick the first two rows, both in LPN000002.
        var screen = app.Run("tap icon:f111\ntap icon:f111");
        Assert.Contains("2) Lpn: LPN000002 | Sku: 7701003 | Ubicación: A-01-02 | icon:f058", screen);
        screen = app.Run(Menu + "\nanswer Reubicar");
        Assert.Contains("== Reubicar ==", screen);
        Assert.Contains("1) - LPN000002\n  2) - LPN000002\n", screen);
        // Aceptar with no destination location is refused.
        Assert.Contains("!! alert \"Error\": Es necesario ingresar la ubicacion Destino", app.Run("tap Aceptar"));

        // The server refuses MUE-02's location type, so LPN 2 stays at location id 9102.
        screen = app.Run("answer\nenter Ubicación=MUE-02\ntap Aceptar\nanswer Aceptar");
        Assert.Contains("!! alert \"Error\": SIG_04009: Tipo de localización no permitido", screen);
        Assert.Equal(9102, app.Read(s => s.Warehouse.Lpn(2).LocationId));

        screen = app.Run("answer\nenter Ubicación=C-02-02\ntap Aceptar\nanswer Aceptar");
        Assert.Contains("!! alert \"Relocalización\": Se ha realizado la relocalización exitosamente", screen);
        // After the success alert, the search shows the LPN at C-02-02.
        Assert.Contains("1) Lpn: LPN000002 | Sku: 7701003 | Ubicación: C-02-02", app.Run("answer"));
        Assert.Equal(9112, app.Read(s => s.Warehouse.Lpn(2).LocationId));
    }

    [Fact]
    public void TheSelectedRowsAreTransferredIntoAnotherLpn()
    {
        using var app = AppSession.SignedIn();
        app.Run(Search + "enter Criterio=SN-1001\ntap icon:f111");
        var screen = app.Run(Menu + "\nanswer Trasladar\ntap Aceptar");
        Assert.Contains("1) Lpn: LPN001101 | Sku: 7701003 | Ubicación: C-02-01", screen);
        Assert.Contains("!! alert \"Error\": Introduce un destino", screen);

        // The server refuses a destination equal to the row's own LPN.
        screen = app.Run("answer\nenter Destino=LPN001101\ntap Aceptar\nanswer Aceptar");
        Assert.Contains("!! alert \"Error\": SIG_04020: El origen y destino son iguales. Traslado no permitido.", screen);

        // A valid destination shows its card and location before the transfer is confirmed.
        screen = app.Run("answer\nenter Destino=LPN000002");
        Assert.Contains("LPN000002\nA-01-02\n", screen);
        screen = app.Run("tap Aceptar\nanswer Aceptar");
        Assert.Contains("!! alert \"Relocalización\": Se ha realizado el traslado exitosamente", screen);
        Assert.Contains("1) Lpn: LPN000002 | Sku: 7701003 | Ubicación: A-01-02", app.Run("answer"));
        // The serial's source row drops to 0, and LPN 2 holds the serial with quantity 1.
        Assert.Equal(0, app.Read(s => s.Warehouse.LpnItems.Single(i => i.LpiId == 1101).Qty));
        Assert.Equal(1, app.Read(s => s.Warehouse.Contents(2).Single(i => i.Serial == "SN-1001").Qty));
    }

    [Fact]
    public void AfterATransferTheRefreshedResultsHaveNoRowTicked()
    {
        using var app = AppSession.SignedIn();
        app.Run(Search + "enter Criterio=7701003\ntap icon:f111\ntap icon:f111\ntap icon:f111");
        // Three ticked rows move into LPN000005 in one transfer.
        var screen = app.Run(Menu + "\nanswer Trasladar\nenter Destino=LPN000005\ntap Aceptar\nanswer Aceptar");
        Assert.Contains("Se ha realizado el traslado exitosamente", screen);

        screen = app.Run("answer");
        Assert.Contains("== Serial / Referencia ==", screen);
        // Back on the search, the refreshed rows have none ticked, so the menu reports nothing
        // selected.
        Assert.DoesNotContain("icon:f058", screen);
        Assert.Contains("(toast: No hay ningún ítem seleccionado)", app.Run(Menu));
    }
}
