// Stand-in for the Dalvodex API server: `dotnet run --project stubs/DalvodexApi [--urls URL] [--data FILE]`.
namespace Dalvodex.Stubs.Api;

public static class Program
{
    public static void Main(string[] args) => ApiServer.Run(args);
}
