using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EZProtocol.Tests
{
    public class SerialPathTests
    {
        [Fact]
        public void GetVersionShowsDecodedReplyAndFillsBoxes()
        {
            using (Bench bench = new Bench())
            {
                // Waiting for the DeviceStatus line, the last decoded field checked here, means
                // the reply is complete before the log and boxes are read.
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus");
                Assert.Contains("SerialNumber \t= EP0012/34", bench.Log);
                Assert.Contains("FWVersion \t= 01.02.03", bench.Log);
                Assert.Contains("Protocol Ver \t= 00.00.07", bench.Log);
                Assert.Contains("DeviceType \t= PROBE", bench.Log);
                Assert.Contains("DeviceStatus \t= PROBE_OK", bench.Log);
                Assert.Equal("1234", bench.Text("AddressTB"));
                Assert.Equal("01.02.03", bench.Text("FWVersionTB"));
                Assert.Equal("EP0012/34", bench.Text("SerialNumberTB"));
                // Index 1 in both device type lists is the entry the PROBE reply selects.
                Assert.Equal(1, bench.Get<ComboBox>("DeviceTypesCB").SelectedIndex);
                Assert.Equal(1, bench.Get<ComboBox>("DeviceTypeCB").SelectedIndex);
            }
        }

        [Fact]
        public void NoPortOpenSendsNothing()
        {
            // No Bench is used, so no port is open. The private click handler is invoked by
            // reflection with a null sender and null args, and it must log the message instead of
            // sending.
            MainForm form = new MainForm();
            form.Show();
            typeof(MainForm).GetMethod("StatusPollBN_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form, new object[] { null, null });
            Assert.Contains("Serial port not open", ((RichTextBox)typeof(MainForm).GetField("SerialLogTB",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).Text);
            form.Close();
        }
    }

    public class TabTests
    {
        [Fact]
        public void GetStatusFillsStatusTab()
        {
            using (Bench bench = new Bench())
            {
                bench.ClickAndWait("StatusPollBN", "uProcTemp");
                // The boxes are parsed back to doubles, so the test does not depend on how many
                // decimals the form prints.
                Assert.Equal(1.2, double.Parse(bench.Text("ProductLevelTB")));
                Assert.Equal(0.3, double.Parse(bench.Text("WaterLevelTB")));
                Assert.Equal(25.0, double.Parse(bench.Text("ProbeTempTB")));
                Assert.Equal(38.0, double.Parse(bench.Text("PulserVoltageTB")));
                Assert.Equal("PROBE_OK", bench.Text("DeviceStatusTB"));
            }
        }

        [Fact]
        public void SetMarksAreReadBackByGetMarks()
        {
            using (Bench bench = new Bench())
            {
                // Set top mark stays disabled until a Get Marks reply has arrived, as the check
                // after the first Get Marks shows.
                Assert.False(bench.Get<Button>("SetTopMarkBN").Enabled);
                bench.ClickAndWait("GetMArksBN", "Bottom mark");
                Assert.Equal("21780", bench.Text("ProductTimerTB"));
                Assert.True(bench.Get<Button>("SetTopMarkBN").Enabled);
                // The value is formatted with the current culture, the same culture the box text
                // is parsed under.
                bench.SetText("ProbeTopMarkTB", (2.45).ToString());
                bench.ClickAndWait("SetTopMarkBN", "Top mark");
                bench.SetText("ProbeBottomMarkTB", (0.31).ToString());
                bench.ClickAndWait("SetBottomMarkBN", "Bottom mark");
                bench.SetText("ProbeBottomMarkTB", (0.29).ToString());
                bench.ClickAndWait("SetBottomWaterMarkBN", "Bottom mark");
                bench.ClickAndWait("GetMArksBN", "Bottom mark");
                // The log prints marks with four decimals, for example 2.45 as 2.4500.
                Assert.Contains("Top mark \t= " + (2.45).ToString("0.0000"), bench.Log);
                Assert.Contains("Bottom mark \t= " + (0.31).ToString("0.0000"), bench.Log);
                Bench.Assert(() => bench.DeviceOutput.Contains("F_SET_BOTTOM_WATER=2900"), "water mark not set");
            }
        }

        [Fact]
        public void SetConfigIsReadBackByGetConfig()
        {
            using (Bench bench = new Bench())
            {
                bench.SetText("AddressTB", "1234");
                bench.ClickAndWait("GetConfigBN", "Manu state");
                Assert.Equal("1000", bench.Text("TankCapacityTB"));
                Assert.Equal(6, bench.Get<ComboBox>("ProductionStateCB").SelectedIndex);
                bench.Get<ComboBox>("UnitsCB").SelectedIndex = 2;
                bench.Get<ComboBox>("TankTypeCB").SelectedIndex = 2;
                bench.Get<ComboBox>("ProductionStateCB").SelectedIndex = 4;
                bench.SetText("ProbeLengthTB", (2.54).ToString());
                bench.SetText("TankCapacityTB", "1500");
                bench.SetText("ProductOffsetTB", (-0.0125).ToString());
                bench.SetText("WaterOffsetTB", (0.005).ToString());
                bench.ClickAndWait("SetConfigBN", "Manu state");
                // Resetting the lists and the offset before the second Get Config means the checks
                // below can only pass if the values came back from the device.
                bench.Get<ComboBox>("UnitsCB").SelectedIndex = 0;
                bench.Get<ComboBox>("TankTypeCB").SelectedIndex = 0;
                bench.Get<ComboBox>("ProductionStateCB").SelectedIndex = 0;
                bench.SetText("ProductOffsetTB", "0");
                bench.ClickAndWait("GetConfigBN", "Manu state");
                Assert.Equal(2, bench.Get<ComboBox>("UnitsCB").SelectedIndex);
                Assert.Equal(2, bench.Get<ComboBox>("TankTypeCB").SelectedIndex);
                Assert.Equal(4, bench.Get<ComboBox>("ProductionStateCB").SelectedIndex);
                Assert.Equal("1500", bench.Text("TankCapacityTB"));
                Assert.Equal(-0.0125, double.Parse(bench.Text("ProductOffsetTB")));
                Assert.Equal(0.005, double.Parse(bench.Text("WaterOffsetTB")));
                // ProbeLength is checked only in the log line, printed with four decimals.
                Assert.Contains("ProbeLength \t= " + (2.54).ToString("0.0000"), bench.Log);
            }
        }

        [Fact]
        public void SetPulserParsIsReadBackByGetPulserPars()
        {
            using (Bench bench = new Bench())
            {
                bench.ClickAndWait("DACRefPollBN", "Pulser ints \t=");
                Assert.Equal(800, bench.Get<NumericUpDown>("RefDACUpDown").Value);
                // The whole line must match, so any extra or missing pulser field fails the test.
                Assert.Contains("Pulser ints \t= 2,  Readings 2,  Floats 8,  Pulses 6,  Quality 5\n", bench.Log);
                Assert.True(bench.Get<Button>("SetDACRefBN").Enabled);
                decimal[] values = { 725, 3, 100, 20, 10, 4 };
                string[] boxes = { "RefDACUpDown", "DACSlopeUpDn", "PeriodUpDown", "DutyUpDown", "ChargeMSUpDown", "WidthUsUpDown" };
                for (int i = 0; i < boxes.Length; i++) bench.Get<NumericUpDown>(boxes[i]).Value = values[i];
                bench.ClickAndWait("SetDACRefBN", "Pulse width \t=");
                // Each up-down is set back to its Minimum so the readback below must come from the
                // device.
                foreach (string box in boxes) bench.Get<NumericUpDown>(box).Value = bench.Get<NumericUpDown>(box).Minimum;
                bench.ClickAndWait("DACRefPollBN", "Pulser ints \t=");
                // The values are compared in order, so the box list and the value list must stay
                // paired by index.
                Assert.Equal(values, boxes.Select(b => bench.Get<NumericUpDown>(b).Value).ToArray());
                Assert.Contains("CurDAC mV \t= 725", bench.Log);
            }
        }

        [Fact]
        public void BoxWithLettersSendsNothing()
        {
            using (Bench bench = new Bench())
            {
                // Get Marks runs first so that Set top mark is enabled and its number check can be
                // reached.
                bench.ClickAndWait("GetMArksBN", "Bottom mark");
                bench.SetText("ProbeTopMarkTB", "abc");
                bench.ClickAndWait("SetTopMarkBN", "ProbeTopMarkTB is not a number");
                bench.SetText("AddressTB", "x1");
                bench.ClickAndWait("StatusPollBN", "AddressTB is not a number");
                Bench.WaitFor(() => false, 300);
                Assert.Single(Regex.Matches(bench.DeviceOutput, "request"));
                Assert.DoesNotContain("[STX]", bench.Log);
            }
        }
    }

    public class InitializeTabTests
    {
        [Fact]
        public void InitializeMarksAndValidateProbe()
        {
            using (Bench bench = new Bench())
            {
                // Choosing the probe type fills the model list with three entries, and picking the
                // first model fills the length and mark boxes.
                bench.Get<ComboBox>("DeviceTypeCB").SelectedIndex = 1;
                ComboBox models = bench.Get<ComboBox>("DeviceSubTypeCB");
                Assert.Equal(3, models.Items.Count);
                models.SelectedIndex = 0;
                Assert.Equal(2.54, double.Parse(bench.Text("ProbeLengthTB2")));
                Assert.Equal(2.5, double.Parse(bench.Text("ProbeTopMarkTB2")));
                Assert.Equal(0.3, double.Parse(bench.Text("ProbeBottomMarkTB2")));
                bench.SetText("SerialNumberTB", "5678");
                // Typing 5678 as the serial comes back as SerialNumber EP0056/78 once the device
                // is initialized.
                bench.ClickAndWait("InitDeviceBN", "SerialNumber \t= EP0056/78");
                Bench.Assert(() => bench.DeviceOutput.Contains("F_READ_RATE=0"), "no read rate sent");
                Assert.True(bench.Get<Button>("SetTopMarkBN2").Enabled);
                // The addressed version poll reports the address the serial was set to, 5678.
                bench.ClickAndWait("GetVersionProbeWithAddrPollBN", "Address      \t= 5678");
                Assert.Contains("SerialNumber \t= EP0056/78", bench.Log);
                bench.ClickAndWait("SetTopMarkBN2", "Top mark");
                bench.ClickAndWait("SetBottomWaterMarkBN2", "Bottom mark");

                bench.ClickAndWait("ValidateBN", "Bottom mark");
                // Validation reports through a message box. It is raised from the reader thread,
                // and CloseMessageBox closes it and returns its text, matched by the caption
                // Approved or Rejected.
                string report = Bench.CloseMessageBox("Approved");
                Assert.Contains("All values passed", report);
                // Ten values pass after the first model's marks were set; after the switch to the
                // second model and a new top mark, one value fails and nine pass.
                Assert.Equal(10, Regex.Matches(bench.Log, "\tOK\n").Count);

                models.SelectedIndex = 1;
                bench.ClickAndWait("SetTopMarkBN2", "Top mark");
                bench.ClickAndWait("ValidateBN", "Bottom mark");
                report = Bench.CloseMessageBox("Rejected");
                Assert.Matches("Top mark \t= [0-9.,]+\tFAILED\n", report);
                Assert.Equal(9, Regex.Matches(bench.Log, "\tOK\n").Count);
            }
        }

        [Fact]
        public void InitializeSensor()
        {
            using (Bench bench = new Bench("--type 2"))
            {
                bench.Get<ComboBox>("DeviceTypeCB").SelectedIndex = 2;
                Assert.Empty(bench.Get<ComboBox>("DeviceSubTypeCB").Items);
                bench.SetText("SerialNumberTB", "4321");
                // A serial of 4321 comes back as ES0043/21. The addressed sensor poll below is
                // then given that full text in the serial box.
                bench.ClickAndWait("InitDeviceBN", "SerialNumber \t= ES0043/21");
                bench.SetText("SerialNumberTB", "ES0043/21");
                bench.ClickAndWait("GetVersionSensorWithAddrPollBN", "DeviceStatus \t= SENSOR_OK");
                Assert.Contains("Address      \t= 4321", bench.Log);
                Assert.Contains("DeviceType \t= SENSOR", bench.Log);
            }
        }
    }
}

namespace EZProtocol.Tests
{
    public class AutoAdjustDACTests
    {
        static void Run(Bench bench, string button, decimal startDAC, string end)
        {
            // A 150 ms repeat interval keeps each tuning step short enough for the 60 s wait.
            bench.Get<Timer>("RepeatTimer").Interval = 150;
            // Pulser and status replies are read first, so the form holds current values before
            // tuning starts.
            bench.ClickAndWait("DACRefPollBN", "Pulser ints \t=");
            bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
            bench.Get<NumericUpDown>("RefDACUpDown").Value = startDAC;
            bench.ClickAndWait(button, end, 60000);
            // When tuning ends, the repeat timer must be stopped and the tune button enabled
            // again.
            Assert.False(bench.Get<Timer>("RepeatTimer").Enabled);
            Assert.True(bench.Get<Button>("AutoTuneDnBN").Enabled);
        }

        static void AssertSettlesInWindowMiddle(Bench bench)
        {
            Assert.Contains("Ints\tReads\tFloats\tPulses\tQlty", bench.Log);
            // With a good window of 700 to 850, steps of 25 from 900 give 875 bad, then good from
            // 850 down to 700, then 675 bad. Stepping stops there, so 650 never shows, and the DAC
            // settles at (700 + 850) / 2 = 775.
            Assert.Matches("\\*BAD\\* \t   875\t", bench.Log);
            Assert.Matches("good  \t   850\t", bench.Log);
            Assert.Matches("good  \t   700\t", bench.Log);
            Assert.Matches("\\*BAD\\* \t   675\t", bench.Log);
            Assert.DoesNotMatch("\t   650\t", bench.Log);
            Assert.Contains("DAC = 775 mV", bench.Log);
            Assert.Equal(775, bench.Get<NumericUpDown>("RefDACUpDown").Value);
            // Moving the box to 900 and reading again shows that the device itself holds 775, not
            // just the box.
            bench.Get<NumericUpDown>("RefDACUpDown").Value = 900;
            bench.ClickAndWait("DACRefPollBN", "Pulser ints \t=");
            Assert.Contains("RefDAC mV \t= 775", bench.Log);
        }

        [Fact]
        public void AutoAdjustSettlesInTheMiddleOfTheGoodWindow()
        {
            using (Bench bench = new Bench("--window 700 850"))
            {
                Run(bench, "AutoTuneDnBN", 900, "Auto adjust DAC done");
                AssertSettlesInWindowMiddle(bench);
            }
        }

        [Theory]
        [InlineData("AutoTuneDnBN2", "--window 700 850", 1)]
        [InlineData("AutoTuneDnBN3", "--window 700 850 --floats 1", 4)]
        public void FirstAndFinalAutoAdjustJudgeTheirFloats(string button, string device, int range)
        {
            using (Bench bench = new Bench(device))
            {
                Run(bench, button, 900, "Auto adjust DAC done");
                Assert.Equal(range, bench.Get<ComboBox>("DACRangesCB").SelectedIndex);
                AssertSettlesInWindowMiddle(bench);
            }
        }

        [Fact]
        public void AutoAdjustBelowTheWindowFindsNoGoodStep()
        {
            using (Bench bench = new Bench("--window 700 850"))
            {
                // Starting at 200, below the window, the steps run down to 25 without one good
                // row, and tuning ends with the no-good-step message.
                Run(bench, "AutoTuneDnBN", 200, "no step was good");
                Assert.Matches("\\*BAD\\* \t    25\t", bench.Log);
                Assert.DoesNotContain("good  \t", bench.Log);
            }
        }
    }

    public class MenuTests
    {
        [Fact]
        public void RawAndHexDataChangeHowRepliesPrint()
        {
            using (Bench bench = new Bench())
            {
                bench.Menu("showRawDataToolStripMenuItem");
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                // With raw data on, replies print as a braced list of bytes without [STX]. Hex
                // data prints its own braced form, and with both off the [STX] text form returns.
                Assert.Contains("{ 0xFA ", bench.Log);
                Assert.DoesNotContain("[STX]", bench.Log);
                bench.Menu("showRawDataToolStripMenuItem");
                bench.Menu("showHexDataToolStripMenuItem");
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                Assert.Contains("{ 0xDD 0xFF ", bench.Log);
                bench.Menu("showHexDataToolStripMenuItem");
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                Assert.Contains("[STX]", bench.Log);
            }
        }

        [Fact]
        public void CsvWithRepeatStatusPollWritesRowsUntilStopped()
        {
            using (Bench bench = new Bench())
            {
                bench.Menu("generateCSVToolStripMenuItem");
                bench.Menu("clearLogToolStripMenuItem");
                bench.Menu("repeatLastPollToolStripMenuItem");
                // Repeat last poll toggles: the first click starts polling, and the test waits for
                // at least two CSV rows carrying the 1.2000 product level.
                Bench.Assert(() => Regex.Matches(bench.Log, "1.2000").Count >= 2, "no two CSV rows", 5000);
                bench.Menu("repeatLastPollToolStripMenuItem");
                Bench.WaitFor(() => false, 300);
                string log = bench.Log;
                // The CSV header starts where the Ints column begins, and it appears only once
                // however many rows follow.
                Assert.StartsWith("Ints\tReads\tFloats\tPulses\tQlty\t  Temp\tProd level", log.Substring(log.IndexOf("Ints\t")));
                Assert.Matches("\n *2\t +2\t +8\t +6\t +5\t", log);
                Assert.Single(Regex.Matches(log, "Prod level"));
                Bench.WaitFor(() => false, 1500);
                // An unchanged log after 1.5 s shows the second click stopped the repeat.
                Assert.Equal(log, bench.Log);
            }
        }

        [Fact]
        public void WithCommsEchoOffTheEchoShowsAsAFrame()
        {
            using (Bench bench = new Bench())
            {
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                // The request is the first log line, since ClickAndWait cleared the log before
                // sending.
                string request = bench.Log.Substring(0, bench.Log.IndexOf('\n'));
                Assert.Single(Regex.Matches(bench.Log, Regex.Escape(request)));
                bench.Menu("commsEchoToolStripMenuItem");
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                // After the echo menu is toggled, the same request text shows twice in the log.
                Assert.Equal(2, Regex.Matches(bench.Log, Regex.Escape(request)).Count);
            }
        }

        [Fact]
        public void LogFileHoldsWhatTheLogShowedAndClearAndExitWork()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".txt");
            using (Bench bench = new Bench())
            {
                // The file dialog is modal, so its answer is queued before the menu opens it.
                Bench.AnswerFileDialog(path);
                bench.Menu("logToFIleToolStripMenuItem");
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus \t=");
                string shown = bench.Log;
                bench.Menu("closeLogFileToolStripMenuItem");
                bench.ClickAndWait("StatusPollBN", "DeviceStatus \t=");
                // The file holds exactly what was shown when it was closed; the poll made after
                // closing it is not written.
                Assert.Equal(shown, System.IO.File.ReadAllText(path));
                bench.Menu("clearLogToolStripMenuItem");
                Assert.Equal("", bench.Log);
                bench.Menu("exitToolStripMenuItem1");
                // Exit either disposes the form or leaves it hidden; the test accepts both.
                Assert.True(bench.Form.IsDisposed || !bench.Form.Visible);
            }
            System.IO.File.Delete(path);
        }
    }
}
