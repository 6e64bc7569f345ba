using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EZProtocol;

namespace EZProtocol.Tests
{
    /// <summary>
    /// A MainForm opened on the device stand-in's port through the Select port menu, as a user does.
    /// </summary>
    public sealed class Bench : IDisposable
    {
        static int _next;
        public readonly MainForm Form;
        public readonly string PortPath;
        readonly Process _device;
        readonly System.Text.StringBuilder _deviceOut = new System.Text.StringBuilder();

        public Bench(string deviceArgs = "")
        {
            PortPath = "/dev/ttyUSB9" + Interlocked.Increment(ref _next);
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/ezdevice.py");
            _device = Process.Start(new ProcessStartInfo("python3", "-u " + script + " " + PortPath + " " + deviceArgs)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            _device.OutputDataReceived += (s, e) => { lock (_deviceOut) _deviceOut.AppendLine(e.Data); };
            _device.BeginOutputReadLine();
            Assert(() => File.Exists(PortPath), "device stand-in did not start");
            Form = new MainForm();
            Form.Show();
            ToolStripMenuItem port = Get<ToolStripMenuItem>("selectPortToolStripMenuItem").DropDownItems
                .OfType<ToolStripMenuItem>().First(i => i.Text == PortPath);
            port.PerformClick();
            Assert(() => Log.Contains(PortPath + " opened"), "port did not open");
        }

        public T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
        }

        public string Log => Get<RichTextBox>("SerialLogTB").Text;
        public string DeviceOutput { get { lock (_deviceOut) return _deviceOut.ToString(); } }

        /// <summary>Clicks a button, on its tab as a user does (a hidden button takes no click).</summary>
        public void Click(string name)
        {
            Button button = Get<Button>(name);
            if (button.Parent is TabPage page) ((TabControl)page.Parent).SelectedTab = page;
            button.PerformClick();
        }

        public void Menu(string item) => Get<ToolStripMenuItem>(item).PerformClick();
        public void SetText(string box, string text) => Get<TextBox>(box).Text = text;
        public string Text(string box) => Get<TextBox>(box).Text;

        /// <summary>Pumps the form's messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        public static void Assert(Func<bool> condition, string what, int ms = 5000)
        {
            Xunit.Assert.True(WaitFor(condition, ms), what);
        }

        /// <summary>Runs the action on the first open form that matches once it shows (modal ones too).</summary>
        public static void OnForm(Func<Form, bool> match, Action<Form> action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(match);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        /// <summary>Closes the message box with this caption (shown by the reader thread) and returns its text.</summary>
        public static string CloseMessageBox(string caption, int ms = 5000)
        {
            string text = null;
            OnForm(f => f.Text == caption, f =>
            {
                text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                f.BeginInvoke(new Action(f.Close));
            });
            Assert(() => text != null, "no \"" + caption + "\" box", ms);
            return text;
        }

        /// <summary>Answers the next file dialog with the path, as a user typing it and pressing Open or Save.</summary>
        public static void AnswerFileDialog(string path)
        {
            OnForm(f => f.GetType().Name == "DialogForm", f =>
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                object dialog = f.GetType().GetField("owner", flags).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
            });
        }

        /// <summary>Clears the log, clicks, and waits until the log holds the text.</summary>
        public void ClickAndWait(string button, string text, int ms = 5000)
        {
            Menu("clearLogToolStripMenuItem");
            Click(button);
            Assert(() => Log.Contains(text), "no \"" + text + "\" in the log:\n" + Log, ms);
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            if (!_device.HasExited) _device.Kill();
            _device.WaitForExit();
            if (File.Exists(PortPath)) File.Delete(PortPath);
        }
    }
}
