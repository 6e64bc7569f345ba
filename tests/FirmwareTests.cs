using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace EZProtocol.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// Looks only at non-public instance fields, so a name that is not found gives a null
        /// FieldInfo and the call throws.
        /// </summary>
        static T Get<T>(Firmware firmware, string name)
        {
            return (T)typeof(Firmware).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(firmware);
        }

        /// <summary>Opens Firmware > Upgrade, runs the steps in the modal dialog, closes it and returns its log.</summary>
        static string Upgrade(Bench bench, Action<Firmware, Func<string>> steps)
        {
            string log = null;
            // This must be registered before the menu click, because the click does not return
            // until the modal dialog closes, and the timer tick fires inside that modal loop.
            Bench.OnForm(f => f is Firmware, f =>
            {
                Firmware firmware = (Firmware)f;
                Func<string> text = () => Get<RichTextBox>(firmware, "LoadLogTB").Text;
                // The finally keeps the log and closes the dialog even when an assertion inside
                // the steps throws; without it the dialog would stay open and the menu click would
                // never return.
                try
                {
                    steps(firmware, text);
                }
                finally
                {
                    log = text();
                    firmware.Close();
                }
            });
            bench.Menu("upgradeFirmwareToolStripMenuItem");
            // The log stays null only when no Firmware form ever appeared to run the handler.
            Assert.NotNull(log);
            return log;
        }

        /// <summary>
        /// The sample HEX file sits beside the test assembly, and the tests build other images from
        /// its lines by index.
        /// </summary>
        static readonly string ProbeHex = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "probe.hex");

        /// <summary>Loads the file through Load file and waits until the log shows the outcome once more.</summary>
        static bool Load(Firmware firmware, Func<string> text, string path, string outcome)
        {
            // Counting the outcome before the load lets the wait tell a new message from one left
            // by an earlier load in the same dialog; with two failures already logged, the wait
            // needs a third.
            int shown = Regex.Matches(text(), Regex.Escape(outcome)).Count;
            // The answer is queued before the click because the file dialog is modal as well.
            Bench.AnswerFileDialog(path);
            Get<Button>(firmware, "LoadFileBN").PerformClick();
            return Bench.WaitFor(() => Regex.Matches(text(), Regex.Escape(outcome)).Count > shown);
        }

        /// <summary>Loads a good file and clicks Download; false when the file did not load.</summary>
        static bool StartDownload(Firmware firmware, Func<string> text, string path)
        {
            // Returning false instead of asserting lets the caller skip Download, and the
            // assertions on the returned log then report the failure.
            if (!Load(firmware, text, path, "HEX file good, ready to go!!")) return false;
            Get<Button>(firmware, "DownLoadDB").PerformClick();
            return true;
        }

        [Theory]
        [InlineData("", 0)]
        [InlineData("--lose B_VERSION --lose B_WRITE_PAGE --refuse B_WRITE_PAGE", 3)]
        public void DownloadUpgradesTheDeviceThroughItsBootLoader(string faults, int timeouts)
        {
            using (Bench bench = new Bench(faults))
            {
                string log = Upgrade(bench, (firmware, text) =>
                {
                    if (!StartDownload(firmware, text, ProbeHex)) return;
                    // The first wait allows up to 20 s for the whole image; the second waits for
                    // the final return to Idle as the last line.
                    Bench.WaitFor(() => text().Contains("Download state -> Download completed"), 20000);
                    Bench.WaitFor(() => text().EndsWith("Download state -> Idle\n"), 5000);
                });
                Assert.Contains("Page count:\t2", log);
                Assert.Contains("App version:\t01.02.04", log);
                Assert.Contains("Download state -> Switching to boot...", log);
                Assert.Contains("Page write:\t # 256", log);
                Assert.Contains("Page write:\t # 258", log);
                Assert.Contains("Download state -> Switching to app...", log);
                Assert.EndsWith("Download state -> Download completed\nDownload state -> Idle\n", log);
                Assert.DoesNotContain("FAILED", log);
                // Only first retries are counted, so the count must match the row exactly, with no
                // more and no fewer.
                Assert.Equal(timeouts, Regex.Matches(log, "Poll timed out!! try 1\n").Count);
                Assert.Contains("CRC matched", bench.DeviceOutput);
                // After the dialog has closed, the main form must still get a status reply from
                // the upgraded device.
                Bench.Assert(() => bench.Log.Contains("DeviceStatus \t= PROBE_OK"), "no status after the upgrade");
            }
        }

        [Theory]
        [InlineData("B_CRC")]
        [InlineData("B_RESET")]
        public void AnErrorToTheCRCOrTheSwitchToAppFailsTheDownload(string refused)
        {
            using (Bench bench = new Bench("--refuse " + refused))
            {
                string log = Upgrade(bench, (firmware, text) =>
                {
                    if (!StartDownload(firmware, text, ProbeHex)) return;
                    Bench.WaitFor(() => text().Contains("FAILED"), 20000);
                });
                // Both refused commands come after the last page write, so the download fails only
                // at the end.
                Assert.Contains("Page write:\t # 258", log);
                Assert.EndsWith("Download state -> Download FAILED!!\n", log);
                Assert.DoesNotContain("Download completed", log);
            }
        }

        [Fact]
        public void PagesOfAPageSizeThatDoesNotDivideTheCodeAreWrittenUpToTheCRC()
        {
            // 16 bytes of code at 0x4000; 256-byte pages 64..65, so page 65 is wholly erased.
            string hex = Path.GetTempFileName();
            string[] lines = File.ReadAllLines(ProbeHex);
            // Keeps three lines of the sample and puts two hand-written records between them.
            File.WriteAllLines(hex, new[] { lines[0], lines[8], ":10FD0000785634120100000040000000410000005D",
                ":0CFD10000001000004020100214365878F", lines[11] });
            using (Bench bench = new Bench())
            {
                string log = Upgrade(bench, (firmware, text) =>
                {
                    if (!StartDownload(firmware, text, hex)) return;
                    Bench.WaitFor(() => text().Contains("Download state -> Updating the CRC...."), 10000);
                    ProgressBar progress = Get<ProgressBar>(firmware, "DownloadPB");
                    // Once the CRC step starts, the bar must stand at its Maximum, so the page
                    // count it was sized for includes the erased last page.
                    Assert.Equal(progress.Maximum, progress.Value);
                });
                Assert.Contains("Page write:\t # 65", log);
                Assert.Contains("Download state -> Updating the CRC....", log);
            }
            File.Delete(hex);
        }

        [Fact]
        public void BadRecordsFailTheLoadAndGetStatusAnswers()
        {
            string hex = Path.GetTempFileName();
            string[] lines = File.ReadAllLines(ProbeHex);
            // A bad record checksum, a blank line and a record cut short.
            string[] bad = { lines[1].Substring(0, lines[1].Length - 2) + "00", "", lines[1].Substring(0, 20) };
            using (Bench bench = new Bench())
            {
                string log = Upgrade(bench, (firmware, text) =>
                {
                    foreach (string line in bad)
                    {
                        string[] changed = (string[])lines.Clone();
                        changed[1] = line;
                        File.WriteAllLines(hex, changed);
                        // A load that never shows the failure ends the steps early, and the count
                        // check below then fails.
                        if (!Load(firmware, text, hex, "HEX file load failed!!")) return;
                    }
                    // Get Status after three failed loads shows that the dialog still talks to the
                    // device.
                    Get<Button>(firmware, "GetStatusBN").PerformClick();
                    Bench.WaitFor(() => text().EndsWith("Download state -> Get status\nDownload state -> Idle\n"));
                });
                Assert.Equal(bad.Length, Regex.Matches(log, "HEX file load failed!!").Count);
                Assert.DoesNotContain("ready to go", log);
                Assert.EndsWith("Download state -> Get status\nDownload state -> Idle\n", log);
                Bench.Assert(() => bench.Log.Contains("DeviceStatus \t= PROBE_OK"), "Get Status shows no status");
            }
            File.Delete(hex);
        }
    }

    public class CINIFileTests
    {
        [Fact]
        public void ProfileValuesKeysAndSections()
        {
            // CINIFile is opened by bare file name, so the test moves the current directory into a
            // fresh folder that holds an empty ini, and restores it in the finally.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "EZProtocol.ini"), "");
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                CINIFile ini = new CINIFile("EZProtocol.ini");
                ini.GoToSection("Port");
                ini.PutValue("Name", "/dev/ttyUSB9");
                ini.PutValue("Speed", "9600");
                ini.GoToSection("Probe");
                ini.PutValue("Length", "25400");
                ini.GoToSection("Port");
                Assert.Equal("/dev/ttyUSB9", ini.GetValue("Name"));
                // A key missing from the section reads back as an empty string.
                Assert.Equal("", ini.GetValue("Parity"));
                string s = "";
                // GetKeys returns the length of the comma-joined list: "Name,Speed" is 4 + 1 + 5 =
                // 10 characters.
                Assert.Equal(10, ini.GetKeys(ref s));
                Assert.Equal("Name,Speed", s);
                ini.GetSections(ref s);
                Assert.Equal("Port,Probe", s);
                ini.GoToSection("Port");
                // Writing null deletes the key, so only Name remains.
                ini.PutValue("Speed", null);
                ini.GetKeys(ref s);
                Assert.Equal("Name", s);
                ini.GoToSection("Probe");
                // Returning to Probe finds the value written before the Port edits.
                Assert.Equal("25400", ini.GetValue("Length"));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Directory.Delete(folder, true);
            }
        }
    }
}
