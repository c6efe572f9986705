/*
 * Drives the outbound certification screens through a scripted phone session. Each test signs in
 * and may seed picked quantities straight into the store with Picked before any screen opens. It
 * then types, taps and answers on the screens and checks the rendered text. Finally it reads the
 * store back through Selected, Validated or direct queries. Because Picked writes before the
 * screens load, a screen opened afterwards already sees those quantities. Output is the menu path
 * to the Salida submenu, and most tests put it at the front of their first Run.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Dalvodex.Tests;

/// <summary>
/// Certifications: the menus, box audit with the calculator, balance picking on a phone and a tablet,
/// over task 1003's picking order 7001: coffee (30) and rice (10) at A-02-01, two serial phones at B-01-01.
/// </summary>
public class CertificationsTests
{
    /// <summary>
    /// Ends on the Salida submenu, so a script that follows it continues from the list of outbound
    /// certification screens.
    /// </summary>
    const string Output = "tap Funciones\ntap Certificaciones\ntap Salida\n";

    /// <summary>What the picking screen took of a line of order 7001 (into its container LPN007110).</summary>
    static void Picked(AppSession app, long line, decimal qty, string serials = null) =>
        Assert.Equal("SUCCESS", app.Read(s => s.Picking.Pick(new CreatePickingOrderLineDto
            { NodeName = "CENTRAL", PickingTaskId = 7001, PickingTaskLineId = line, LpnDstId = 7110, Qty = qty, Serials = serials, UserName = "operador" })));

    static decimal[] Selected(AppSession app) =>
        app.Read(s => s.Picking.Tasks.Single(t => t.TpkId == 7001).Lines.OrderBy(l => l.TplId).Select(l => l.QtySelected).ToArray());

    /// <summary>
    /// Uses the fixed line order 70011, 70012, 70013. A line with no entry in Validated reads as 0,
    /// which is why untouched lines compare as 0m.
    /// </summary>
    static decimal[] Validated(AppSession app) =>
        app.Read(s => new[] { 70011L, 70012L, 70013L }.Select(id => s.Certifications.Validated.GetValueOrDefault(id)).ToArray());

    [Fact]
    public void TheMenusOpenTheCertifications()
    {
        using var app = AppSession.SignedIn();
        // Tapping Entrada leaves the certifications menu on screen with both of its entries
        // listed.
        var screen = app.Run("tap Funciones\ntap Certificaciones\ntap Entrada");
        Assert.Contains("== Certificaciones ==", screen);
        Assert.Contains("\nEntrada\nSalida", screen);

        screen = app.Run("tap Salida");
        // The Salida submenu lists these four screens in this order.
        Assert.Contains("\nPicking Ciego\nPicking de Saldos\nAuditoría de Cajas\nAuditoria por Transporte", screen);
        Assert.Contains("== Lectura de Saldos ==", app.Run("tap Picking de Saldos"));
        // back returns to the Salida list before the box audit is opened.
        Assert.Contains("== Auditoria de Cajas ==", app.Run("back\ntap Auditoría de Cajas"));
    }

    [Fact]
    public void ABoxAuditValidatesWhatWasPicked()
    {
        using var app = AppSession.SignedIn();
        // 12 of the 30 coffee units are picked, so the audit has a picked quantity to validate
        // against.
        Picked(app, 70011, 12);
        // Task 1401 exists but is refused for its state. Task 99 and the non-numeric 10A3 are both
        // reported as not found rather than failing.
        var screen = app.Run(Output + "tap Auditoría de Cajas\nenter Tarea=1401");
        Assert.Contains("!! alert \"Alerta\": La tarea ingresada no tiene un estado valido", screen);
        Assert.Contains("!! alert \"Alerta\": No se ha encontrado ninguna tarea", app.Run("answer\nenter Tarea=99"));
        Assert.Contains("!! alert \"Alerta\": No se ha encontrado ninguna tarea", app.Run("answer\nenter Tarea=10A3"));

        screen = app.Run("answer\nenter Tarea=1003");
        // Row 1 reads as required 30, picked 12, registered 0.
        Assert.Contains("Total Registros: 3\n  1) 7701001 | Café molido 500 g | Requerido | 30.0 | Alistada | 12.0 | Registrada | 0.0", screen);
        // The quantity entry starts at 1, and the counter shows validated over picked: 0.0 / 12.0.
        Assert.Contains("entry #3: \"1\"\nicon:f1ec\n0.0 / 12.0", screen);

        // Typing 12 before reading the coffee code registers all 12 at once, and the quantity
        // entry goes back to 1 afterwards.
        screen = app.Run("type #3=12\nenter Código=7701001");
        Assert.Contains("Registrada | 12.0\n", screen);
        Assert.Contains("entry #3: \"1\"\nicon:f1ec\n12.0 / 12.0", screen);
        // Only the coffee line was validated. The rice and phone lines stay at 0.
        Assert.Equal(new[] { 12m, 0m, 0m }, Validated(app));

        // Terminar clears the task field, ready for the next audit.
        screen = app.Run("tap Terminar");
        Assert.Contains("(toast: Se ha finalizado con éxito)", screen);
        Assert.Contains("entry #1 Tarea: \"\"", screen);
    }

    [Fact]
    public void AnAuditRefusesACodeOffTheTaskOrMoreThanPicked()
    {
        using var app = AppSession.SignedIn();
        // Only 2 rice units are picked, so 2 is the most that can be validated for 7701002.
        Picked(app, 70012, 2);
        var screen = app.Run(Output + "tap Auditoría de Cajas\nenter Tarea=1003\nenter Código=9999");
        Assert.Contains("!! alert \"Error\": El código 9999 no pertenece a la tarea 1003", screen);

        // Validating 5 is refused because it exceeds the 2 units picked but not yet validated.
        screen = app.Run("answer\ntype #3=5\nenter Código=7701002");
        Assert.Contains("!! alert \"Error\": La cantidad 5 supera la cantidad seleccionada sin validar (2) del código 7701002", screen);
        // Neither refusal recorded anything.
        Assert.Equal(new[] { 0m, 0m, 0m }, Validated(app));
    }

    [Fact]
    public void TheCalculatorGivesTheAuditItsQuantity()
    {
        using var app = AppSession.SignedIn();
        Picked(app, 70011, 12);
        // The calculator icon next to the quantity opens the calculator at 0.
        var screen = app.Run(Output + "tap Auditoría de Cajas\nenter Tarea=1003\ntap icon:f1ec");
        Assert.Contains("== Calculadora ==", screen);
        Assert.Contains("\n0\n[7]", screen);
        // Digit taps append to the display: 1 then 2 gives 12.
        Assert.Contains("\n12\n[7]", app.Run("tap 1\ntap 2"));

        // C clears the display. Then 4 + 2 = 6, and = returns to the audit with 6 in the quantity
        // entry.
        screen = app.Run("tap C\ntap 4\ntap +\ntap 2\ntap =");
        Assert.Contains("== Auditoria de Cajas ==", screen);
        Assert.Contains("entry #3: \"6\"", screen);

        app.Run("enter Código=7701001");
        // The quantity from the calculator is what the scan validates: 6 of the 12 picked coffee
        // units.
        Assert.Equal(new[] { 6m, 0m, 0m }, Validated(app));

        // The scan leaves 1 as the shared result: a second operand that starts with 1 stays the second.
        screen = app.Run("tap icon:f1ec\ntap 5\ntap +\ntap 1\ntap 0\ntap =");
        Assert.Contains("entry #3: \"15\"", screen);
    }

    [Fact]
    public void BalancePickingTakesWhatIsLeftLocationByLocation()
    {
        using var app = AppSession.SignedIn();
        // Coffee is fully picked at 30 of 30, rice has 9 of 10, and one of the two phones is
        // picked with serial SN-7001.
        Picked(app, 70011, 30);
        Picked(app, 70012, 9);
        Picked(app, 70013, 1, "SN-7001");
        // A task number with a decimal part is not accepted.
        Assert.Contains("!! alert \"Alerta\": No se ha encontrado ninguna tarea", app.Run(Output + "tap Picking de Saldos\nenter Tarea=1003.5"));
        var screen = app.Run("answer\nenter Tarea=1003");
        // The keep-location switch starts on. The counter is picked over required: 30 + 9 + 1 = 40
        // of 30 + 10 + 2 = 42.
        Assert.Contains("switch #1 Mantener ubicación.: on\nTotal Registros: 3\n", screen);
        Assert.Contains("40.0 / 42.0", screen);

        // With A-02-01 as the location, reading rice takes its missing unit. The counter then
        // covers that location's lines, coffee 30 + rice 10 = 40 of 40, and the finished rows drop
        // out of the list.
        screen = app.Run("enter Ubicación=A-02-01\nenter Código=7701002");
        Assert.Contains("!! alert \"Terminada\": La tarea ha finalizado exitosamente", screen);
        Assert.Contains("Total Registros: 2\n", screen);
        Assert.Contains("40.0 / 40.0", screen);
        // The alert shows for the location, but the task stays WP because one phone at B-01-01 is
        // still missing.
        Assert.Equal("WP", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));

        screen = app.Run("answer\nenter Ubicación=B-01-01\nenter Código=7701001");
        // Coffee is not picked at B-01-01, so the read only raises a toast and takes nothing.
        Assert.Contains("(toast: El código 7701001 no se alista en la ubicación B-01-01)", screen);

        screen = app.Run("enter Código=7701003");
        Assert.Contains("!! alert \"Terminada\": La tarea ha finalizado exitosamente", screen);
        // The balance pick took the second phone, leaving all three lines at their required
        // quantities.
        Assert.Equal(new[] { 30m, 10m, 2m }, Selected(app));
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));
        // The balance pick put serial SN-7002 into container 7110 beside the SN-7001 that Picked
        // put there.
        Assert.Equal(new[] { "SN-7001", "SN-7002" }, app.Read(s => s.Warehouse.LpnItems.Where(i => i.LpnId == 7110 && i.Serial != null).Select(i => i.Serial).ToArray()));
    }

    [Fact]
    public void AnExpiredTokenWhileFilteringByLocationKeepsTheFilter()
    {
        using var app = AppSession.SignedIn();
        // The toggle turns keep-location off before the token is left to expire.
        app.Run(Output + "tap Picking de Saldos\nenter Tarea=1003\ntoggle Mantener ubicación");
        // Moving the store clock on 31 minutes expires the session token before the location is
        // entered.
        app.Store.AdvanceClock(TimeSpan.FromMinutes(31));
        var screen = app.Run("enter Ubicación=A-02-01");
        // After renewal the filter still applies: two lines at A-02-01, with nothing picked of
        // their 40 units.
        Assert.Contains("Total Registros: 2\n", screen);
        Assert.Contains("0.0 / 40.0", screen);
    }

    [Fact]
    public void OnATabletBalancePickingShowsThreeColumns()
    {
        // The tablet idiom makes balance picking lay out three columns, one per picking state.
        using var app = AppSession.SignedIn(TargetIdiom.Tablet);
        Picked(app, 70011, 30);
        Picked(app, 70012, 9);
        var screen = app.Run(Output + "tap Picking de Saldos\nenter Tarea=1003");
        // Phones have nothing picked, rice has 9 of 10 and coffee is complete, so each column
        // holds one line.
        Assert.Contains("No Alistado\nTotal Registros: 1\n  1) 7701003", screen);
        Assert.Contains("En Curso\nTotal Registros: 1\n  2) 7701002", screen);
        Assert.Contains("Alistado\nTotal Registros: 1\n  3) 7701001", screen);

        // After rice is completed at A-02-01, entering an empty location clears the filter so
        // every line is shown again.
        screen = app.Run("enter Ubicación=A-02-01\nenter Código=7701002\nanswer\nenter Ubicación\n");
        // Rice moves from En Curso to Alistado, leaving En Curso empty.
        Assert.Contains("En Curso\nTotal Registros: 0\nAlistado\nTotal Registros: 2\n", screen);
        // Nothing was taken of the phones.
        Assert.Equal(new[] { 30m, 10m, 0m }, Selected(app));
    }
}
