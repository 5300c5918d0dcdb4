/*
 * Drives Form1 against meters listed in WINUSB_DEVICES. A poll lists each meter that answers as
 * model and serial. Connecting opens the settings window of the meter's model, or shows a message
 * when the model has no window or the meter does not answer. The menu handlers close the form or
 * show the about box. The form's private handlers are called by their names.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using evaBinaryComms;
using FloMeterSim;
using Xunit;

namespace FloLink.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void RefreshListsEveryMeterAsModelAndSerial()
        {
            MeterSim rt40 = new MeterSim(0, (byte)model_t.modelRT40, "RT40-0001");
            MeterSim transmitter = new MeterSim(0, (byte)model_t.modelOM420, "TX-0002");
            rt40.Start();
            transmitter.Start();
            // Both meters are named as host:port in the comma-separated form that GetDevices
            // splits.
            Environment.SetEnvironmentVariable("WINUSB_DEVICES", "127.0.0.1:" + rt40.Port + ",127.0.0.1:" + transmitter.Port);
            try
            {
                Ui.Run(() =>
                {
                    using (Form1 form = new Form1())
                    {
                        // A poll tick lists each meter as model name and serial in WINUSB_DEVICES
                        // order, and Connect is enabled.
                        Ui.Call(form, "timerPoll_Tick", null, EventArgs.Empty);
                        ListBox list = Ui.Field<ListBox>(form, "listMeters");
                        Assert.Equal(new object[] { "RT40 (RT40-0001)", "4-20mA Transmitter (TX-0002)" }, list.Items.Cast<object>());
                        Assert.True(Ui.Field<Button>(form, "btnConnect").Enabled);

                        // With the transmitter stopped, the next poll drops it from the list.
                        transmitter.Stop();
                        Ui.Call(form, "timerPoll_Tick", null, EventArgs.Empty);
                        Assert.Equal(new object[] { "RT40 (RT40-0001)" }, list.Items.Cast<object>());
                    }
                });
            }
            finally
            {
                rt40.Stop();
                // Clearing the variable keeps these endpoints out of later tests.
                Environment.SetEnvironmentVariable("WINUSB_DEVICES", null);
            }
        }

        [Fact]
        public void ConnectOpensTheWindowOfTheMetersModel()
        {
            using (Meter meter = new Meter(model_t.modelOM420, "TX-9", connect: false))
            {
                Ui.Run(() =>
                {
                    using (Form1 form = new Form1())
                    {
                        Ui.Call(form, "refreshUSBDeviceList");
                        Form opened = null;
                        // Connecting to an OM420 opens ConfigBlind420. After it closes, Form1 is
                        // visible again and its FM field is null.
                        Ui.Answering(() => Ui.Call(form, "connect_Click"), window => { opened = window; window.Close(); });
                        Assert.IsType<ConfigBlind420>(opened);
                        Assert.Equal("FloLink | 4-20mA Transmitter (TX-9)", opened.Text);
                        Assert.True(form.Visible);
                        Assert.Null(Ui.Field<FloMeterComms>(form, "FM"));
                    }
                });
            }
        }

        [Fact]
        public void ConnectToAMeterOfAnotherModelSaysItIsNotSupported()
        {
            using (Meter meter = new Meter((model_t)3, "X-3", connect: false))
            {
                Ui.Run(() =>
                {
                    using (Form1 form = new Form1())
                    {
                        Ui.Call(form, "refreshUSBDeviceList");
                        // Model 3 answers but has no window, so the message says it is not
                        // supported. Once the meter is stopped, the message reports failed
                        // communication instead.
                        var shown = Ui.Answering(() => Ui.Call(form, "connect_Click"), Ui.Reply(DialogResult.OK));
                        Assert.Equal(new[] { "The selected Flow Meter is not supported by this application." }, shown);

                        meter.Sim.Stop();
                        shown = Ui.Answering(() => Ui.Call(form, "connect_Click"), Ui.Reply(DialogResult.OK));
                        Assert.StartsWith("Could not communicate with the flow meter.", shown[0]);
                    }
                });
            }
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            Ui.Run(() =>
            {
                Form1 form = new Form1();
                form.Show();
                // Exit disposes the form rather than only hiding it.
                Ui.Call(form, "FileExitMenuItem_Click", null, EventArgs.Empty);
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void AboutShowsTheProductAndItsVersion()
        {
            Ui.Run(() =>
            {
                using (Form1 form = new Form1())
                {
                    // The about handler shows a box titled About FloLink, and the box's first
                    // control shows the product and its version.
                    var shown = Ui.Answering(() => Ui.Call(form, "helpAboutMenuItem_Click", null, EventArgs.Empty), Ui.Reply(DialogResult.OK));
                    Assert.Equal(new[] { "About FloLink" }, shown);
                    using (AboutBox about = new AboutBox())
                        Assert.Contains("FloLink\nVersion 1.2.0.0", about.Controls[0].Text);
                }
            });
        }
    }
}
