// Stand-in meter's entry point: FloMeterSim.exe <udp port> <model code> <serial>
using System;
using System.Threading;

namespace FloMeterSim
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            MeterSim meter = new MeterSim(int.Parse(args[0]), byte.Parse(args[1]), args[2]);
            meter.Start();
            Console.WriteLine("Meter model " + args[1] + " (" + args[2] + ") on 127.0.0.1:" + meter.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
