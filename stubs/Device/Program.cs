// Stand-in for the Android phone, its start program: dotnet run --project stubs/Device -- [--data DIR]; reads one command a line from standard input.
using System;

namespace VelreVo.Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "device-data";
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") data = args[i + 1];

            using (var phone = new Phone(data))
            {
                Console.Write(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0) continue;
                    if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Run(line));
                }
            }
            return 0;
        }
    }
}
