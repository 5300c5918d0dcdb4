/*
 * Starts a simulated meter on a local port and points WINUSB_DEVICES at it so USBDevice.GetDevices
 * lists it. It then connects FloMeterComms to the first device found, and Dispose undoes all three
 * steps. The variable is process-wide, so the assembly turns off parallel tests and two meters
 * never overwrite each other's entry.
 */
using System;
using evaBinaryComms;
using FloMeterSim;
using MadWizard.WinUSBNet;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FloLink.Tests
{
    /// <summary>
    /// A FloMeterSim meter listed in WINUSB_DEVICES, and FloMeterComms connected to it over the
    /// WinUSB stand-in as a caller connects.
    /// </summary>
    public sealed class Meter : IDisposable
    {
        public readonly MeterSim Sim;
        public readonly FloMeterComms FM;

        public Meter(model_t model = model_t.modelRT40, string serial = "RT40-0001", bool connect = true)
        {
            Sim = new MeterSim(0, (byte)model, serial);
            Sim.Start();
            Environment.SetEnvironmentVariable("WINUSB_DEVICES", "127.0.0.1:" + Sim.Port);
            // Index 0 relies on the variable naming just this one meter.
            USBDeviceInfo device = USBDevice.GetDevices(FloMeterComms.FenrinixGUIDstring)[0];
            FM = new FloMeterComms(device);
            if (connect)
                Assert.True(FM.Connect(device));
        }

        public float Read(configID id)
        {
            float value = 0;
            Assert.True(FM.readConfig(id, ref value));
            return value;
        }

        public void Dispose()
        {
            FM.Disconnect();
            Sim.Stop();
            Environment.SetEnvironmentVariable("WINUSB_DEVICES", null);
        }
    }
}
