/*
 * Tests FloMeterComms against a Meter fixture and checks each command by its effect on the meter,
 * not by the bytes sent. Most tests open a connected Meter in a using block and call methods on
 * meter.FM. Each result is then read back through FM or through meter.Read, so every write is
 * checked by a separate read. The settings-file tests use binConfigFile on its own and need no
 * meter. RawComms subclasses FloMeterComms to reach SendCommand directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using evaBinaryComms;
using Xunit;

namespace FloLink.Tests
{
    public class CommsTests
    {
        [Fact]
        public void ConnectIdentifiesTheMeterAndDisconnects()
        {
            // The Meter is built with the model and serial that the identification checks below
            // must report; version 1.2 is expected without being passed in.
            using (Meter meter = new Meter(model_t.modelEB40, "EB-77"))
            {
                Assert.Equal(model_t.modelEB40, meter.FM.model);
                Assert.Equal("EB40", meter.FM.modelName);
                Assert.Equal("EB-77", meter.FM.serialNumber);
                Assert.Equal(1.2f, meter.FM.version);
                Assert.True(meter.FM.whoAreYou(out whoAreYouData who));
                Assert.Equal("EB-77", who.serial);
                Assert.True(meter.FM.Disconnect());
                // Once the link is closed, RefreshID is expected to throw, not just return false.
                Assert.ThrowsAny<System.Exception>(() => meter.FM.RefreshID());
            }
        }

        [Fact]
        public void ConnectFailsWhenNoMeterAnswers()
        {
            // connect: false leaves the connecting to the test. With Sim stopped nothing answers,
            // so Connect has to report false rather than throw.
            Meter meter = new Meter(connect: false);
            meter.Sim.Stop();
            Assert.False(meter.FM.Connect(MadWizard.WinUSBNet.USBDevice.GetDevices(FloMeterComms.FenrinixGUIDstring)[0]));

            // a serial port that is missing leaves the port free for another thread's call
            FloMeterComms serial = new FloMeterComms("/dev/ttyFloLinkMissing");
            Assert.False(serial.Connect("/dev/ttyFloLinkMissing"));
            Assert.True(System.Threading.Tasks.Task.Run(() => serial.Disconnect()).Result);
        }

        [Fact]
        public void StatusShowsFlowInTheMetersUnits()
        {
            using (Meter meter = new Meter())
            {
                Assert.True(meter.FM.GetStatus(out statusData status, out errorEnum error));
                Assert.Equal(errorEnum.ERR_NONE, error);
                Assert.Equal(30f, status.flowRate);
                Assert.Equal(timeUnit_t.perMin, status.timeUnits);
                Assert.True(meter.FM.getStatusText(out string flow, out string vol, out string total, out string errorText));
                // With no decimal counts passed, the flow shows three decimals, as 30.000 L/min.
                // The volume grows with time, so only its unit is checked.
                Assert.Equal("30.000 L/min", flow);
                Assert.EndsWith(" L", vol);
                Assert.Equal("No Error", errorText);
            }
        }

        [Fact]
        public void StatusTextDecimalsFloorAtZeroRoundOtherwiseAndFallBackToTwo()
        {
            using (Meter meter = new Meter())
            {
                // 0.5 L/s is 7.92516 US gallons a minute
                Assert.True(meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgMassUnitConv, (float)volUnit_t.unitGal)));
                // The first of the three trailing numbers sets the flow decimals. 0 gives 7, cut
                // rather than rounded up to 8. 2 gives 7.93, rounded. 7 is not used as is and
                // falls back to two, again 7.93.
                meter.FM.getStatusText(out string flow, out _, out _, out _, 0, 1, 1);
                Assert.Equal("7 Gal/min", flow);
                meter.FM.getStatusText(out flow, out _, out _, out _, 2, 1, 1);
                Assert.Equal("7.93 Gal/min", flow);
                meter.FM.getStatusText(out flow, out _, out _, out _, 7, 1, 1);
                Assert.Equal("7.93 Gal/min", flow);
            }
        }

        [Fact]
        public void StatusTextListsEachErrorFlagOnItsOwnLine()
        {
            using (Meter meter = new Meter())
            {
                // A batch limit of 100000 raises one error flag, printed as its own line ending in
                // CR LF.
                meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgBatchLimit, 100000));
                meter.FM.getStatusText(out _, out _, out _, out string errorText, 2, 2, 2);
                Assert.Equal("Batch size is too big\r\n", errorText);
                // Output mode 4 alone adds no flag. Only cfgOutScale 6 on top of it brings the
                // pulse-resolution line, which is listed before the batch line although it was
                // raised after it.
                meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgOutMode, 4));
                meter.FM.getStatusText(out _, out _, out _, out errorText);
                Assert.Equal("Batch size is too big\r\n", errorText);
                meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgOutScale, 6));
                meter.FM.getStatusText(out _, out _, out _, out errorText);
                Assert.Equal("Output pulse resolution is too high\r\nBatch size is too big\r\n", errorText);
            }
        }

        [Fact]
        public void SettingsAreReadWrittenSavedAndKeptOverAReset()
        {
            using (Meter meter = new Meter())
            {
                // An RT40's upload does not hold cfg420uAOffset4mA, the offset the OM420 tests
                // use.
                Assert.True(meter.FM.configUploadAll(out Dictionary<configID, float> config));
                Assert.Equal((float)model_t.modelRT40, config[configID.cfgModel]);
                Assert.False(config.ContainsKey(configID.cfg420uAOffset4mA));

                config[configID.cfgDecRate] = 3;
                config[configID.cfgAlarmHI] = 12.5f;
                // With true, the download survives a reset. The later unsaved write of 1 is lost
                // on reset and 12.5 comes back, while after saveConfig the 1 is kept.
                Assert.True(meter.FM.configDownloadAll(config, true));
                Assert.Equal(12.5f, meter.Read(configID.cfgAlarmHI));

                Assert.True(meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgAlarmHI, 1)));
                Assert.True(meter.FM.reset());
                Assert.Equal(12.5f, meter.Read(configID.cfgAlarmHI));
                Assert.True(meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgAlarmHI, 1)));
                Assert.True(meter.FM.saveConfig());
                Assert.True(meter.FM.reset());
                Assert.Equal(1f, meter.Read(configID.cfgAlarmHI));
            }
        }

        [Fact]
        public void DownloadGoesOnPastIdsTheMeterRefuses()
        {
            using (Meter meter = new Meter())
            {
                float value = 0;
                Assert.False(meter.FM.readConfig(configID.cfg420uAOffset4mA, ref value));
                Dictionary<configID, float> config = new Dictionary<configID, float>
                {
                    { configID.cfgModel, 9 },
                    { configID.cfg420uAOffset4mA, 5 },
                    { configID.cfgDecTotal, 3 },
                };
                // configDownloadAll still returns true when the meter refuses some ids.
                // cfgDecTotal is written, the refused offset is skipped, and cfgModel stays RT40
                // instead of becoming 9.
                Assert.True(meter.FM.configDownloadAll(config, false));
                Assert.Equal(3f, meter.Read(configID.cfgDecTotal));
                Assert.Equal((float)model_t.modelRT40, meter.Read(configID.cfgModel));
            }
        }

        [Fact]
        public void SettingsFileIsWrittenAndReadBackWithTheReferenceFillingGaps()
        {
            string path = Path.GetTempFileName();
            binConfigFile file = new binConfigFile();
            // a system whose culture writes decimals with a comma
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Dictionary<configID, float> written = new Dictionary<configID, float> { { configID.cfgBatchFreq1, 1.5f }, { configID.cfgDecRate, 2 } };
                Assert.True(file.WriteConfigFile(path, written));
                // Each line holds a number, the id name and the value, separated by a comma and a
                // space, under a [CONFIG] heading. The value keeps a point despite de-DE. CR is
                // stripped so the check holds for either line ending.
                Assert.StartsWith("[CONFIG]\n90, cfgBatchFreq1, 1.5\n", File.ReadAllText(path).Replace("\r", ""));

                var reference = new ReadOnlyDictionary<configID, float>(new Dictionary<configID, float> { { configID.cfgDecRate, 0 }, { configID.cfgAlarmLO, 4 } });
                // The reference only fills ids the file lacks: cfgDecRate keeps the file's 2 over
                // the reference's 0, while cfgAlarmLO comes in as 4 from the reference.
                Assert.True(file.ReadConfigFile(path, out Dictionary<configID, float> read, reference));
                Assert.Equal(1.5f, read[configID.cfgBatchFreq1]);
                Assert.Equal(2f, read[configID.cfgDecRate]);
                Assert.Equal(4f, read[configID.cfgAlarmLO]);
            }
            finally
            {
                // Restoring the culture in finally means a failed assertion cannot leave de-DE set
                // for later tests on this thread.
                CultureInfo.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void SettingsFileRulesMissingSectionAndRepeatedIds()
        {
            string path = Path.GetTempFileName();
            binConfigFile file = new binConfigFile();
            // Without a [CONFIG] line the read fails, and the out dictionary is null rather than
            // empty.
            File.WriteAllText(path, "15, cfgDecRate, 1\n");
            Assert.False(file.ReadConfigFile(path, out Dictionary<configID, float> read, null));
            Assert.Null(read);

            // When an id repeats, the first value wins: 1 is kept, 3 is dropped, and one entry is
            // left.
            File.WriteAllText(path, "[CONFIG]\n15, cfgDecRate, 1\n15, cfgDecRate, 3\n[END LIST]\n");
            Assert.True(file.ReadConfigFile(path, out read, null));
            Assert.Equal(1f, read[configID.cfgDecRate]);
            Assert.Single(read);
            // Reading a missing file fails, and writing an empty dictionary returns false.
            Assert.False(file.ReadConfigFile(path + ".none", out read, null));
            Assert.False(file.WriteConfigFile(path, new Dictionary<configID, float>()));
            File.Delete(path);
        }

        [Fact]
        public void PinIsSetUnlockedAndReset()
        {
            using (Meter meter = new Meter(model_t.modelOM420))
            {
                // The PIN is stored one byte per digit, so 1234 reads back as 1, 2, 3, 4.
                // PINunlock fails on a wrong digit and on a fifth digit, and resetPIN clears the
                // PIN.
                Assert.True(meter.FM.PINset("1234"));
                Assert.True(meter.FM.getPinNo(out byte[] pin));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, pin);
                Assert.False(meter.FM.PINunlock("1235"));
                Assert.False(meter.FM.PINunlock("12345"));
                Assert.True(meter.FM.PINunlock("1234"));
                Assert.True(meter.FM.resetPIN());
                meter.FM.getPinNo(out pin);
                Assert.Equal(new byte[4], pin);
            }
        }

        [Fact]
        public void SerialIsWrittenAndReadBack()
        {
            using (Meter meter = new Meter())
            {
                Assert.True(meter.FM.writeSerial("SN-42"));
                Assert.True(meter.FM.getSerial(out string serial));
                Assert.Equal("SN-42", serial);
                // RefreshID rereads the identification so that serialNumber picks up the serial
                // just written.
                Assert.True(meter.FM.RefreshID());
                Assert.Equal("SN-42", meter.FM.serialNumber);
            }
        }

        [Fact]
        public void VolumesGrowAndReset()
        {
            using (Meter meter = new Meter())
            {
                // At 30 L/min the meter gains 0.5 L a second, so 200 ms gives about 0.1 L, twice
                // the 0.05 L the total must exceed.
                System.Threading.Thread.Sleep(200);
                Assert.True(meter.FM.getNRVolumeInLiters(out float total));
                Assert.True(total > 0.05f);
                // The bounds allow for flow gained between each reset and the read that follows
                // it.
                Assert.True(meter.FM.resetNRTotal());
                meter.FM.getNRVolumeInLiters(out float afterReset);
                Assert.True(afterReset < total);
                Assert.True(meter.FM.resetVolume());
                Assert.True(meter.FM.resetNRVolume());
                meter.FM.GetStatus(out statusData status, out _);
                Assert.True(status.volume < 0.05f && status.volumeNR < 0.05f);
            }
        }

        /// <summary>
        /// Subclass that lets a test send a command with a chosen integer value through the
        /// protected SendCommand.
        /// </summary>
        private class RawComms : FloMeterComms
        {
            public RawComms(MadWizard.WinUSBNet.USBDeviceInfo device) : base(device) { }

            public bool Send(command cmd, int value)
            {
                binaryReply reply = new binaryReply();
                // Succeeds only when SendCommand returns true and the reply is marked OK.
                return SendCommand(cmd, value, 500, ref reply) && reply.isOK;
            }
        }

        [Fact]
        public void IntegersGoOutInOneTwoOrFourBytes()
        {
            using (Meter meter = new Meter())
            {
                var device = MadWizard.WinUSBNet.USBDevice.GetDevices(FloMeterComms.FenrinixGUIDstring)[0];
                RawComms raw = new RawComms(device);
                Assert.True(raw.Connect(device));
                // 200 fits in one byte, 300 needs two and 70000 needs four, so each integer width
                // goes out once. The read-back range allows up to one litre gained since the
                // write.
                foreach (int litres in new[] { 200, 300, 70000 })
                {
                    Assert.True(raw.Send(command.setVolumeNR, litres));
                    raw.getNRVolumeInLiters(out float total);
                    Assert.InRange(total, litres, litres + 1);
                }
                raw.Disconnect();
            }
        }

        [Fact]
        public void TransmitterCalibrationSendsOffsetsInMicroampsAndReportsTheLoop()
        {
            using (Meter meter = new Meter(model_t.modelOM420))
            {
                // Offsets are given in mA and stored in µA: 0.05 becomes 50 and -0.012 becomes
                // -12, compared to three decimals because of float rounding.
                Assert.True(meter.FM.cal420Set4mAOut());
                Assert.True(meter.FM.cal420Set4mAOffset(0.05f));
                Assert.True(meter.FM.cal420Set20mAOut());
                Assert.True(meter.FM.cal420Set20mAOffset(-0.012f));
                Assert.Equal(50f, meter.Read(configID.cfg420uAOffset4mA));
                Assert.Equal(-12f, meter.Read(configID.cfg420uAOffset20mA), 3);

                // The meter status reads 0x02 until connect420Loop is called, and 0 after it.
                Assert.True(meter.FM.getMeterStatus(out byte status));
                Assert.Equal(0x02, status);
                Assert.True(meter.FM.connect420Loop());
                meter.FM.getMeterStatus(out status);
                Assert.Equal(0, status);
            }
        }

        [Fact]
        public void FactoryCommandsCopyZonesTestAndReport()
        {
            using (Meter meter = new Meter())
            {
                // Filter 7 is copied to the factory zone and then changed to 1 in the user zone.
                // Copying the factory zone back brings 7 again.
                meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgFilter, 7));
                Assert.True(meter.FM.copyUserConfigToFactory());
                meter.FM.writeConfig(new KeyValuePair<configID, float>(configID.cfgFilter, 1));
                Assert.True(meter.FM.copyFacConfigToUser());
                Assert.Equal(7f, meter.Read(configID.cfgFilter));

                // No self-test flags are set. The input frequency reads 50 normally and 1000 while
                // the output test is on.
                Assert.True(meter.FM.getSelfTestResults(out byte flags));
                Assert.Equal(0, flags);
                Assert.True(meter.FM.getDebugData(out debugData debug, out errorEnum error));
                Assert.Equal(50f, debug.inputFreq);
                Assert.True(meter.FM.setOutputTest(true));
                meter.FM.getDebugData(out debug, out error);
                Assert.Equal(1000f, debug.inputFreq);
                Assert.True(meter.FM.reset());
                // After the reset, getMeterStatus is expected to fail on this meter.
                Assert.False(meter.FM.getMeterStatus(out _));
            }
        }
    }
}
