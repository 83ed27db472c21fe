// Stand-in for the host's part (Android's launcher): starts the app's [Activity(MainLauncher = true)] class on the
// stand-in device, prints the screen, then reads device input lines from standard input and prints the screen after each.
using System;
using Android.StandIn;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            var device = new Device();
            device.Written += Console.WriteLine;
            Console.Write(device.Launch(typeof(Quadatec.Remainig.Android.Resource).Assembly));
            string line;
            while (device.Running && (line = Console.ReadLine()) != null)
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;
                try
                {
                    Console.Write(device.Input(line));
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is FormatException)
                {
                    Console.WriteLine("input error: " + e.Message);
                }
            }
        }
    }
}
