/*
 * Walks through the Funciones menu and its operations. Each test reads LPN or location codes into
 * entries, taps actions, answers confirmations and then checks the store. Relocation, transfer and
 * putaway each refuse missing input on the page before asking for confirmation. Store location ids
 * tie screens to data: B-01-01 shows up as 9104 and C-02-02 as 9112 across the tests.
 */
using Xunit;

namespace Dalvodex.Tests;

/// <summary>Functions: the menu, relocate an LPN, transfer between LPNs, RTA.</summary>
public class FunctionsTests
{
    [Fact]
    public void TheFunctionsMenuOpensEachFunction()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Funciones");
        // The menu lists its six functions in this order.
        Assert.Contains("Relocalizar\nTraslados\nRTA\nPedido de Entrada\nAlistamiento\nCertificaciones\n", screen);
        Assert.Contains("== Relocalizar LPN ==", app.Run("tap Relocalizar"));
        Assert.Contains("== Transaccion de LPN ==", app.Run("back\ntap Traslados"));
        Assert.Contains("== RTA ==", app.Run("back\ntap RTA"));
        Assert.Contains("== Pedidos de Entrada ==", app.Run("back\ntap Pedido de Entrada"));
        Assert.Contains("== Certificaciones ==", app.Run("back\ntap Certificaciones"));

        // Enlistment only shows its LPN field: it has no action.
        screen = app.Run("back\ntap Alistamiento\nenter LPN=LPN000001");
        Assert.Contains("entry #1 Buscar (LPN): \"LPN000001\"", screen);
        Assert.DoesNotContain("!!", screen);
    }

    [Fact]
    public void AnLpnIsRelocatedToTheLocationRead()
    {
        using var app = AppSession.SignedIn();
        // Relocalizar with no LPN read is refused at once.
        var screen = app.Run("tap Funciones\ntap Relocalizar\ntap Relocalizar");
        Assert.Contains("!! alert \"Error\": Es necesario ingresar el LPN", screen);

        screen = app.Run("answer\nenter Codigo=LPN000001");
        // Reading the LPN shows its code, its current location and its lines.
        Assert.Contains("LPN000001\nA-01-01\n  1) Sku: 7701001 | Descripcion: Café molido 500 g", screen);
        Assert.Contains("!! alert \"Error\": Es necesario ingresar la ubicacion Destino", app.Run("tap Relocalizar"));

        screen = app.Run("answer\ntap Localización\nenter Localización=ZZZ");
        // The unknown code ZZZ is not accepted as a destination; the field then shows ***.
        Assert.Contains("entry #1 Localización: \"***\"", screen);

        screen = app.Run("enter Localización=MUE-02\ntap Relocalizar\nanswer Aceptar");
        // MUE-02 is a location the server refuses after confirmation. Its SIG_04009 message is
        // shown, and the store shows the LPN still at its first location, 9101.
        Assert.Contains("!! alert \"Mensaje\": SIG_04009: Tipo de localización no permitido", screen);
        Assert.Equal(9101, app.Read(s => s.Warehouse.Lpn(1).LocationId));

        screen = app.Run("answer\nenter Localización=C-02-02\ntap Relocalizar");
        // A valid destination asks for confirmation, naming both the LPN and the location.
        Assert.Contains("!! alert \"Confirmar\": Esta seguro que desea relocalizar el LPN LPN000001 a C-02-02", screen);
        screen = app.Run("answer Aceptar");
        Assert.Contains("!! alert \"Relocalización\": Se ha realizado la relocalización exitosamente", screen);
        Assert.Contains("LPN000001\nC-02-02\n", app.Run("answer"));
        // After success the reloaded page shows C-02-02, and the store holds its id, 9112.
        Assert.Equal(9112, app.Read(s => s.Warehouse.Lpn(1).LocationId));
    }

    [Fact]
    public void AQuantityOfAnOriginLineMovesIntoTheDestination()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Funciones\ntap Traslados\nenter Codigo=LPN000005");
        Assert.Contains("LPN000005\nB-01-01\n", screen);

        // Selecting the second item shows the line's sku and its 60 units.
        screen = app.Run("tap #2");
        Assert.Contains("Sku: 7701001\nUnidades: 60.0\n", screen);
        screen = app.Run("type Unidades=61\ntap Ejecutar Transacción");
        // 61 is over the 60 on the line and is refused. 10 passes that check but is then refused
        // because no destination is chosen.
        Assert.Contains("!! alert \"Error\": La cantidad no puede ser mayor a 60", screen);
        screen = app.Run("answer\ntype Unidades=10\ntap Ejecutar Transacción");
        Assert.Contains("!! alert \"Error\": Introduce un destino", screen);

        screen = app.Run("answer\ntap Destino\nenter Codigo=LPN001102");
        // The destination LPN001102 has no location yet, shown as Ubicación no disponible.
        Assert.Contains("Ubicación no disponible\nLPN001102\n", screen);
        screen = app.Run("tap Ejecutar Transacción\nanswer Aceptar");
        Assert.Contains("!! alert \"Traslado\": Se ha realizado el traslado exitosamente", screen);
        // Reselecting the first line of the reloaded origin shows 60 − 10 = 50 units.
        Assert.Contains("Unidades: 50.0", app.Run("answer\nchoose 1"));

        Assert.Equal(50, app.Read(s => s.Warehouse.Contents(5).Single().Qty));
        var moved = app.Read(s => (s.Warehouse.Contents(1102).Single().Qty, s.Warehouse.Lpn(1102).LocationId));
        // The destination now holds the 10 units and has taken the origin's location, 9104
        // (B-01-01).
        Assert.Equal((10m, (long?)9104), moved);
    }

    [Fact]
    public void RtaTakesThePalletsPutawayAndStoresItWhereConfirmed()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Funciones\ntap RTA\nenter Codigo=LP00000124");
        Assert.Contains("LP00000124\nMUE-01\nB-01-01\n", screen);
        Assert.Contains("1) Sku: 7701004 | Descripción: Queso campesino 2 kg", screen);
        // Reading the pallet assigns its putaway task 1011 to the operator and sets it to WP.
        Assert.Equal(("operador", "WP"), app.Read(s => (s.Tasks.Find("CENTRAL", 1011).TskUsername, s.Tasks.Find("CENTRAL", 1011).TskState)));

        // Almacenar is refused until the location is confirmed.
        Assert.Contains("!! alert \"Error\": Confirme la ubicación", app.Run("tap Almacenar"));
        screen = app.Run("answer\ntap B-01-01\nenter Confirme la ubicación=A-01-01");
        // A confirmed location other than the task's is rejected with an alert.
        Assert.Contains("!! alert \"Alerta\": La ubicación ingresada no coincide con la de la tarea.", screen);

        screen = app.Run("answer\nenter Confirme la ubicación=B-01-01\ntap Almacenar\nanswer Aceptar");
        Assert.Contains("!! alert \"RTA\": Se ha almacenado el pallet exitosamente", screen);
        // With B-01-01 confirmed, the pallet is stored at 9104 and task 1011 becomes CP.
        Assert.Equal((9104L, "CP"), app.Read(s => (s.Warehouse.Lpn(802).LocationId.Value, s.Tasks.Find("CENTRAL", 1011).TskState)));
    }

    [Fact]
    public void RtaStoresThePalletElsewhereWhenAnotherLocationIsChosen()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Funciones\ntap RTA\nenter Codigo=LP00000123");
        // The ... tap lets a location other than the suggested one be confirmed.
        var screen = app.Run("tap ...\nenter Confirme la ubicación=C-02-02\ntap Almacenar\nanswer Aceptar");
        Assert.Contains("!! alert \"RTA\": Se ha almacenado el pallet exitosamente", screen);
        Assert.Equal(9112, app.Read(s => s.Warehouse.Lpn(801).LocationId));
        // Both the LPN and the putaway record now point at C-02-02, 9112.
        Assert.Equal(9112, app.Read(s => s.Putaway.Find("CENTRAL", 3001).PwtLocationId));

        // Once stored, the LPN has no pending putaway, so reading it again is refused.
        Assert.Contains("!! alert \"Error\": El LPN no tiene una ubicación pendiente", app.Run("answer\nenter Codigo=LP00000123"));
    }
}
