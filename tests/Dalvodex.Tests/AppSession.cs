using Dalvodex.App;
using Dalvodex.Stubs.Api;
using Dalvodex.Stubs.Api.Store;
using Microsoft.AspNetCore.Builder;
using StandIn.Device;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dalvodex.Tests;

/// <summary>
/// One run of the program: the API stand-in in-process on a free port, GlobalSetting.Servidor
/// pointed at it, and the app started on the device from its launcher activity.
/// </summary>
public sealed class AppSession : IDisposable
{
    public WebApplication Server { get; }
    public DalvodexStore Store { get; }
    public Phone Phone { get; }

    AppSession(TargetIdiom idiom)
    {
        Server = ApiServer.Start();
        Store = Server.Store();
        GlobalSetting.Servidor = Server.Address() + "/";
        // A phone starts with a fresh session, as after installing the app.
        typeof(GlobalSetting).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.SetValue(null, null);
        // The shared location helper keeps the API client of its first use: a new one for this server.
        DependencyService.Register<Dalvodex.App.ViewModels.Base.IBaseHelpers, Dalvodex.App.ViewModels.Base.BaseHelpers>();
        Phone = Phone.Start(idiom);
    }

    /// <summary>Starts the program on the sign-in screen.</summary>
    public static AppSession Start(TargetIdiom idiom = TargetIdiom.Phone) => new AppSession(idiom);

    /// <summary>Starts the program, signs in as the operator and chooses the first site (the menu).</summary>
    public static AppSession SignedIn(TargetIdiom idiom = TargetIdiom.Phone)
    {
        var session = Start(idiom);
        session.Run("type Usuario=operador\ntype Contraseña=1234\ntap Ingresar\ntap Localizar");
        return session;
    }

    /// <summary>Runs device commands (one a line) and answers the screen after the last.</summary>
    public string Run(string commands) => Phone.Run(commands);

    /// <summary>Reads the store under its lock.</summary>
    public T Read<T>(Func<DalvodexStore, T> read)
    {
        lock (Store.Gate) return read(Store);
    }

    public void Dispose()
    {
        Phone.Quit();
        Server.StopAsync().GetAwaiter().GetResult();
        Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}
