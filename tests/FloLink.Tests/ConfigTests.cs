/*
 * Opens each model's settings window (ConfigRT40, ConfigEB40, ConfigRT10, ConfigBlind420) over a
 * Meter fixture and drives it through its buttons, grid rows and public methods. Results are
 * checked on the meter through meter.Read or meter.FM, not through the window alone. Windows are
 * built by Open from a Form1 parent and meter.FM, and rows are found by the configID in their Tag.
 * Dialogs raised while a window loads or on a click, such as PIN entry and calibration, are
 * handled by the actions passed in with that step.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using evaBinaryComms;
using Xunit;

namespace FloLink.Tests
{
    public class ConfigTests
    {
        /// <summary>Opens the meter's window as Form1 does, answering what its loading shows.</summary>
        private static T Open<T>(Meter meter, Form1 parent, params Action<Form>[] answers) where T : ConfigForm
        {
            // Activator picks the constructor that takes the parent and the comms object, so each
            // window type used here needs one. A missing constructor fails only at run time.
            T window = (T)Activator.CreateInstance(typeof(T), parent, meter.FM);
            Ui.Answering(() => { window.Show(); Application.DoEvents(); }, answers);
            return window;
        }

        private static DataGridViewRow Row(ConfigForm window, configID id)
        {
            // Single throws unless exactly one row is tagged with the id, so a missing or
            // duplicated setting fails here. The cast expects each row's Tag to be a configID.
            return window.gridSettings.Rows.Cast<DataGridViewRow>().Single(row => (configID)row.Tag == id);
        }

        [Fact]
        public void SettingsAreShownWrittenAndReadBack()
        {
            using (Meter meter = new Meter())
                Ui.Run(() =>
                {
                    using (Form1 parent = new Form1())
                    using (ConfigRT40 window = Open<ConfigRT40>(meter, parent))
                    {
                        // The title joins the product, the model name and the serial, and the
                        // parent is hidden while the window is open.
                        Assert.Equal("FloLink | RT40 (RT40-0001)", window.Text);
                        Assert.False(parent.Visible);
                        DataGridViewRow alarm = Row(window, configID.cfgAlarmHI);
                        // A row holds the id's number as text, its name, and the value as a float,
                        // 0 for an alarm that was never set.
                        Assert.Equal(new object[] { "63", "cfgAlarmHI", 0f }, alarm.Cells.Cast<DataGridViewCell>().Select(c => c.Value));

                        // A grid edit reaches the meter only through Write. Read then replaces the
                        // grid's 1 with the meter's 42.5.
                        alarm.Cells[2].Value = 42.5f;
                        window.btnWrite.PerformClick();
                        Assert.Equal(42.5f, meter.Read(configID.cfgAlarmHI));
                        alarm.Cells[2].Value = 1f;
                        window.btnRead.PerformClick();
                        Assert.Equal(42.5f, Row(window, configID.cfgAlarmHI).Cells[2].Value);
                    }
                });
        }

        [Fact]
        public void SettingsFileSavedAndOpenedFillsTheGridOnly()
        {
            string path = Path.GetTempFileName();
            using (Meter meter = new Meter())
                Ui.Run(() =>
                {
                    using (Form1 parent = new Form1())
                    using (ConfigEB40 window = Open<ConfigEB40>(meter, parent))
                    {
                        // The 6 is saved to the file without being written to the meter. The line
                        // starting with 10, is then removed, so one id is missing from the file.
                        Row(window, configID.cfgFilter).Cells[2].Value = 6f;
                        window.saveFile(path);
                        File.WriteAllLines(path, File.ReadAllLines(path).Where(line => !line.StartsWith("10,")));

                        // The meter's flow unit becomes 2 and the grid is reloaded before the file
                        // is opened. The file's 6 lands in the grid, cfgFlowUnit is expected to
                        // keep the 2 already shown, and the meter's filter stays 0 because opening
                        // fills the grid only.
                        meter.FM.writeConfig(new System.Collections.Generic.KeyValuePair<configID, float>(configID.cfgFlowUnit, 2));
                        window.readSettings();
                        window.openFile(path);
                        Assert.Equal(6f, Row(window, configID.cfgFilter).Cells[2].Value);
                        Assert.Equal(2f, Row(window, configID.cfgFlowUnit).Cells[2].Value);
                        Assert.Equal(0f, meter.Read(configID.cfgFilter));

                        // A file that does not exist is reported in one message box.
                        var shown = Ui.Answering(() => window.openFile(path + ".none"), Ui.Reply(DialogResult.OK));
                        Assert.Equal(new[] { "Could not read the settings file." }, shown);
                    }
                });
            File.Delete(path);
        }

        [Fact]
        public void StatusShowsWithTheMetersDecimalsAndVolumeResets()
        {
            using (Meter meter = new Meter())
                Ui.Run(() =>
                {
                    // cfgDecRate 0 is set before the window opens, so the flow label shows 30 with
                    // no decimals, while volume and total show two decimals and one.
                    meter.FM.writeConfig(new System.Collections.Generic.KeyValuePair<configID, float>(configID.cfgDecRate, 0));
                    using (Form1 parent = new Form1())
                    using (ConfigRT10 window = Open<ConfigRT10>(meter, parent))
                    {
                        // The sleep lets the volume build up. The tick handler is called directly
                        // instead of waiting for the timer.
                        System.Threading.Thread.Sleep(300);
                        window.statusTimer_Tick(null, EventArgs.Empty);
                        Assert.Equal("Flow rate: 30 L/min", window.lblFlow.Text);
                        Assert.Matches(@"^Volume: \d+\.\d\d L$", window.lblVolume.Text);
                        Assert.Matches(@"^Total: \d+\.\d L$", window.lblTotal.Text);
                        Assert.Equal("No Error", window.lblError.Text);

                        // Reset Volume acts on the meter at once. The 0.1 L bound allows for flow
                        // gained since the click.
                        window.btnResetVolume.PerformClick();
                        meter.FM.GetStatus(out statusData status, out _);
                        Assert.True(status.volume < 0.1f);
                    }
                });
        }

        [Fact]
        public void PinIsSetThenAskedForAndReset()
        {
            using (Meter meter = new Meter())
                Ui.Run(() =>
                {
                    using (Form1 parent = new Form1())
                    {
                        using (ConfigRT40 window = Open<ConfigRT40>(meter, parent))
                        {
                            // Set PIN opens the PIN entry, where 2026 is typed and applied. The
                            // second window shown is the success message, and the meter then holds
                            // one byte per digit.
                            var shown = Ui.Answering(() => window.btnSetPin.PerformClick(), pinEntry =>
                            {
                                Ui.TypePin(pinEntry, "2026");
                                Ui.Field<Button>(pinEntry, "applyPIN").PerformClick();
                            }, Ui.Reply(DialogResult.OK));
                            Assert.StartsWith("PIN successfully set.", shown[1]);
                        }
                        meter.FM.getPinNo(out byte[] pin);
                        Assert.Equal(new byte[] { 2, 0, 2, 6 }, pin);

                        bool wrongShown = false;
                        // With a PIN set, opening asks for it during loading. 2027 and 1820 are
                        // wrong and must each show lblResult, and 2026 unlocks, leaving the window
                        // shown with Write enabled.
                        using (ConfigRT40 window = Open<ConfigRT40>(meter, parent, pinEntry =>
                        {
                            Ui.TypePin(pinEntry, "2027");
                            wrongShown = Ui.Field<Label>(pinEntry, "lblResult").Visible;
                            Ui.TypePin(pinEntry, "1820");
                            wrongShown &= Ui.Field<Label>(pinEntry, "lblResult").Visible;
                            Ui.TypePin(pinEntry, "2026");
                        }))
                        {
                            Assert.True(wrongShown);
                            Assert.True(window.Visible);
                            Assert.True(window.btnWrite.Enabled);
                            // Reset PIN clears the meter's PIN, which is checked after the window
                            // is disposed.
                            window.btnResetPin.PerformClick();
                        }
                        meter.FM.getPinNo(out pin);
                        Assert.Equal(new byte[4], pin);
                    }
                });
        }

        [Fact]
        public void SkippedPinLeavesTheWindowReadOnlyAndCancelClosesIt()
        {
            using (Meter meter = new Meter(model_t.modelOM420))
                Ui.Run(() =>
                {
                    meter.FM.PINset("1234");
                    using (Form1 parent = new Form1())
                    {
                        // Skip opens the window read-only: Write, Reset PIN and Calibrate are off,
                        // Read stays on, and the grid cannot be edited.
                        using (ConfigBlind420 window = Open<ConfigBlind420>(meter, parent, pinEntry => Ui.Field<Button>(pinEntry, "skipPINEntry").PerformClick()))
                        {
                            Assert.False(window.btnWrite.Enabled || window.btnResetPin.Enabled || window.btnCalibrate.Enabled);
                            Assert.True(window.btnRead.Enabled);
                            Assert.True(window.gridSettings.ReadOnly);
                        }
                        using (ConfigBlind420 window = Open<ConfigBlind420>(meter, parent, pinEntry => Ui.Field<Button>(pinEntry, "cancelPINEntry").PerformClick()))
                        {
                            // Cancel during loading closes the window; messages are pumped before
                            // Visible is checked.
                            Application.DoEvents();
                            Assert.False(window.Visible);
                        }
                    }
                });
        }

        [Fact]
        public void TransmitterUnlocksOnTheMetersAnswer()
        {
            using (Meter meter = new Meter(model_t.modelOM420))
                Ui.Run(() =>
                {
                    meter.FM.PINset("1234");
                    // PinProtect in UNLOCK mode tries each typed PIN on the meter. A wrong one
                    // shows lblResult and leaves UNLOCK false; the right one sets UNLOCK and
                    // leaves CANCELLED false.
                    PinProtect pinEntry = new PinProtect(PinProtectMode.UNLOCK, meter.FM);
                    pinEntry.Show();
                    Ui.TypePin(pinEntry, "1235");
                    Assert.True(Ui.Field<Label>(pinEntry, "lblResult").Visible);
                    Assert.False(pinEntry.UNLOCK);
                    Ui.TypePin(pinEntry, "1234");
                    Assert.True(pinEntry.UNLOCK);
                    Assert.False(pinEntry.CANCELLED);
                });
        }

        [Fact]
        public void CalibrationChangesTheOffsetsAndFinishKeepsThem()
        {
            using (Meter meter = new Meter(model_t.modelOM420))
                Ui.Run(() =>
                {
                    using (Form1 parent = new Form1())
                    using (ConfigBlind420 window = Open<ConfigBlind420>(meter, parent))
                    {
                        // A coarse step moves an offset by 10 µA and a fine step by 1 µA, so the 4
                        // mA offset reaches 11 and the 20 mA offset -10. The 4 mA value is already
                        // on the meter before Finish.
                        Ui.Answering(() => window.btnCalibrate.PerformClick(), calibration =>
                        {
                            Ui.Field<Button>(calibration, "btn4mAIncCoarse").PerformClick();
                            Ui.Field<Button>(calibration, "btn4mAIncFine").PerformClick();
                            Ui.Field<Button>(calibration, "btn4mAComplete").PerformClick();
                            Ui.Field<Button>(calibration, "btn20mADecCoarse").PerformClick();
                            Assert.Equal(11f, meter.Read(configID.cfg420uAOffset4mA), 3);
                            Ui.Field<Button>(calibration, "btnFinish").PerformClick();
                        });
                        // Finish puts the new offset into the grid, and the 4 mA value survives a
                        // meter reset.
                        Assert.Equal(-10f, (float)Row(window, configID.cfg420uAOffset20mA).Cells[2].Value, 3);
                        Assert.True(meter.FM.reset());
                        Assert.Equal(11f, meter.Read(configID.cfg420uAOffset4mA), 3);

                        Ui.Answering(() => window.btnCalibrate.PerformClick(), calibration =>
                        {
                            // Reset sets the 4 mA offset to 0 on the meter at once. Closing
                            // without Finish brings back the kept 11.
                            Ui.Field<Button>(calibration, "btn4mAReset").PerformClick();
                            Assert.Equal(0f, meter.Read(configID.cfg420uAOffset4mA));
                            calibration.Close();
                        });
                        Assert.Equal(11f, meter.Read(configID.cfg420uAOffset4mA), 3);

                        Ui.Answering(() => window.btnCalibrate.PerformClick(), calibration =>
                        {
                            Ui.Field<Button>(calibration, "btn4mAComplete").PerformClick();
                            Ui.Field<Button>(calibration, "btn20mAIncCoarse").PerformClick();
                            // Restart drops the unfinished 20 mA step, so after Finish the offset
                            // is still -10.
                            Ui.Field<Button>(calibration, "btnRestart").PerformClick();
                            Ui.Field<Button>(calibration, "btnFinish").PerformClick();
                        });
                        Assert.Equal(-10f, meter.Read(configID.cfg420uAOffset20mA), 3);
                    }
                });
        }
    }
}
