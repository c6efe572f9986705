/*
 * Covers the task list: its filters, reloading on pull and the options popup that changes a task's
 * state on the server. Tests edit tasks in the store under its lock to stand for changes made on
 * another device. They then check what the app shows and what the store holds.
 */
using Xunit;

namespace Dalvodex.Tests;

/// <summary>The task list and the task options popup.</summary>
public class TasksTests
{
    [Fact]
    public void TheListShowsTheTasksFiltersThemAndReloadsOnPull()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Tareas");
        // Each row shows the task name, (1) and its state code.
        Assert.Contains("1) Recibo OC-5001 | (1) | AC |", screen);
        Assert.Contains("Total Tareas: 7", screen);

        screen = app.Run("pick Buscar=Inbound");
        // The type filter leaves the two Inbound tasks. The number filter narrows those to the
        // single task 5002.
        Assert.Contains("Total Tareas: 2", screen);
        Assert.DoesNotContain("Picking pedido 7001", screen);
        screen = app.Run("type Buscar numero=5002");
        Assert.Contains("1) Recibo OC-5002", screen);
        Assert.Contains("Total Tareas: 1", screen);

        // Another device starts 1001; pulling the list down reloads it from the server.
        lock (app.Store.Gate) app.Store.Tasks.Find("CENTRAL", 1001).TskState = "WP";
        // Clearing the filters still shows the old AC state. Only a refresh reloads the list from
        // the server.
        screen = app.Run("pick Buscar=Todos\ntype Buscar numero=");
        Assert.Contains("| (1) | AC |", screen);
        Assert.Contains("1) Recibo OC-5001 | (1) | WP |", app.Run("refresh"));
    }

    [Fact]
    public void TheOptionsChangeTheTaskStateAndStartingOpensItsScreen()
    {
        using var app = AppSession.SignedIn();
        var screen = app.Run("tap Tareas\ntap Recibo OC-5001");
        Assert.Contains("(over Tareas)", screen);
        // For a task in state AC, only Iniciar is enabled.
        Assert.Contains("1) Iniciar\n  2) Pausar (disabled)\n  3) Reanudar (disabled)\n  4) Cancelar (disabled)\n  5) Finalizar (disabled)", screen);

        screen = app.Run("tap Iniciar");
        Assert.StartsWith("== Inbound Task ==", screen);
        // Iniciar opens the task's screen and sets the task to WP on the server.
        Assert.Equal("WP", app.Read(s => s.Tasks.Find("CENTRAL", 1001).TskState));

        // Pausing opens no screen: the popup closes and the list reloads.
        screen = app.Run("back\ntap Picking pedido 7001\ntap Pausar");
        Assert.StartsWith("== Tareas ==", screen);
        Assert.Contains("Picking pedido 7001 | (1) | PS |", screen);
        // Pausar sets the task to PS in the store, and the reloaded list shows it.
        Assert.Equal("PS", app.Read(s => s.Tasks.Find("CENTRAL", 1003).TskState));
    }

    [Fact]
    public void ARefusedChangeIsShownAndNothingMoves()
    {
        using var app = AppSession.SignedIn();
        app.Run("tap Tareas");
        // The list still says AC, but the task was finished elsewhere.
        lock (app.Store.Gate) app.Store.Tasks.Find("CENTRAL", 1001).TskState = "CP";

        var screen = app.Run("tap Recibo OC-5001\ntap Iniciar");
        // The server refuses the change to RS and its message is shown in the alert.
        Assert.Contains("!! alert \"Error\": LA TAREA 1001 ESTÁ EN ESTADO CP Y NO ADMITE EL CAMBIO A RS", screen);
        Assert.Contains("(over Tareas)", app.Run("answer"));
        // After the refusal the popup stays open and the task keeps state CP.
        Assert.Equal("CP", app.Read(s => s.Tasks.Find("CENTRAL", 1001).TskState));
    }
}
