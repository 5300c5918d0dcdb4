/*
 * Drives Form1's production window against a simulated RT10 meter, clicking each factory button
 * and checking the label it fills. It then checks that Form1 reappears and lists the meter under
 * the serial written during the run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using evaBinaryComms;
using Xunit;

namespace FloLink.Tests
{
    public class ProductionTests
    {
        [Fact]
        public void FactoryActionsReachTheMeterAndTheNewSerialIsListed()
        {
            // The test starts the meter but does not connect it, so the serial and firmware shown
            // come from Form1's own reading of it.
            using (Meter meter = new Meter(model_t.modelRT10, "RT10-1", connect: false))
                Ui.Run(() =>
                {
                    using (Form1 form = new Form1())
                    {
                        Ui.Call(form, "refreshUSBDeviceList");
                        // The production window opens modally, so btnProduction_Click does not
                        // return until the answer closes it. The answer runs inside that window's
                        // message loop, and Form1 stays hidden meanwhile.
                        Ui.Answering(() => Ui.Call(form, "btnProduction_Click", null, EventArgs.Empty), window =>
                        {
                            ProductionForm production = (ProductionForm)window;
                            Assert.False(form.Visible);
                            Assert.Equal("RT10   Serial: RT10-1   Firmware: 1.2", production.lblInfo.Text);
                            production.txtSerial.Text = "RT10-2";
                            production.btnWriteSerial.PerformClick();
                            Assert.Equal("RT10   Serial: RT10-2   Firmware: 1.2", production.lblInfo.Text);

                            production.btnSelfTest.PerformClick();
                            Assert.Equal("Passed", production.lblSelfTest.Text);
                            production.btnDebug.PerformClick();
                            Assert.Equal("Input frequency: 50.00 Hz", production.lblDebug.Text);
                            // With the output test on, the meter reports 1000 Hz instead of 50 Hz.
                            production.chkOutputTest.Checked = true;
                            production.btnDebug.PerformClick();
                            Assert.Equal("Input frequency: 1000.00 Hz", production.lblDebug.Text);

                            production.btnReadTotal.PerformClick();
                            // The total shows three decimals and a litre unit, e.g. 12.345 L;
                            // after the reset, the number before the space is parsed and must be
                            // near zero.
                            Assert.Matches(@"^\d+\.\d{3} L$", production.lblTotal.Text);
                            production.btnResetTotal.PerformClick();
                            Assert.True(float.Parse(production.lblTotal.Text.Split(' ')[0]) < 0.1f);

                            // These two are only clicked; no label reflects them.
                            production.btnCopyUserToFactory.PerformClick();
                            production.btnCopyFactoryToUser.PerformClick();
                            // Closing the window ends the modal loop, letting the click handler
                            // and Answering return.
                            window.Close();
                        });
                        Assert.True(form.Visible);
                        // The list holds a single entry, built from the model and the serial
                        // written above.
                        Assert.Equal(new object[] { "RT10 (RT10-2)" }, Ui.Field<ListBox>(form, "listMeters").Items.Cast<object>());
                    }
                });
        }
    }
}
