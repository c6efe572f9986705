// The console device: starts the app as a phone does, prints its screen, then takes one command a line
// from the keyboard or a piped file (see the README, "Device commands") and prints the screen after each.
using System;
using System.Text;

namespace StandIn.Device
{
    static class Program
    {
        static int Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            var piped = Console.IsInputRedirected;
            using var phone = Phone.Start();
            Console.Write(phone.Screen);
            while (true)
            {
                if (!piped)
                    Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null)
                    break;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith('#'))
                    continue;
                if (piped)
                    Console.WriteLine("> " + line);
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                try { Console.Write(phone.Run(line)); }
                catch (PhoneException e) { Console.WriteLine("?? " + e.Message); }
            }
            return 0;
        }
    }
}
