// Stand-in phone host: starts the app and runs the commands read from standard input.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone(Console.Out);
            phone.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                if (!phone.Execute(line))
                    break;
            }
            phone.Stop();
        }
    }
}
