/*
 * Runs a Windows Forms console for a serial bus protocol. Requests are built in one EZMsg and
 * written as 16-bit words at 9600 baud, and received bytes build up in a second EZMsg until
 * CheckMsg reports a whole message. SerialRxHandler receives data from the port's DataReceived
 * event, or from a polling thread under Mono. It first strips the echo of the last send, counted
 * by _echoBlockChars and timed by _echoTime from SendMsg. It then prints either a compact CSV row
 * (while CSV mode or the DAC auto adjust is on) or a full field listing with control updates.
 * Control writes go through AppendTextBox and the Set*Value helpers, which hop onto the UI thread.
 * RepeatTimer either repeats a status poll or drives the DAC auto adjust, whose ticks send DAC
 * polls and judge the good-poll counts the receive handler tallies.
 */
namespace EZProtocol
{
    public partial class MainForm : Form
    {
        // Serial port and messages
        private System.IO.Ports.SerialPort _serialPort;
        /// <summary>
        /// Receive side: bytes are added by RxBytes across several DataReceived events until
        /// CheckMsg finishes a message. The buffer is cleared on a bad format, or when a new event
        /// comes more than 500 ms after the last message start. Every numeric field compared with
        /// uint.MaxValue below is treated as absent when it holds that value, and string fields as
        /// absent when empty.
        /// </summary>
        public EZMsg _rxMsg;
        /// <summary>
        /// Send side: each request is built into this one message by a Make... call and then
        /// serialized by SendMsg. The device type combo boxes also write their index into its
        /// CurrentDeviceType.
        /// </summary>
        private EZMsg _txMsg;
        // Echo handling: the bus echoes every byte sent, and the echo is skipped when _echoOn.
        private bool _echoOn = true;
        /// <summary>
        /// Bytes of the last send still expected back as echo. SendMsg sets it to the byte count
        /// written, or 0 with echo off, and the receive handler lowers it as it strips echoed
        /// bytes.
        /// </summary>
        private int _echoBlockChars;
        /// <summary>
        /// Time of the last SendMsg. When more than 750 ms have passed, any echo still expected is
        /// given up.
        /// </summary>
        private DateTime _echoTime;
        /// <summary>
        /// Time the current receive message started, as reported by RxBytes. Bytes left unfinished
        /// for more than 500 ms are discarded before new ones are added.
        /// </summary>
        private DateTime _rxTime;
        /// <summary>
        /// Set by SendMsg and cleared when a good or badly formatted message ends.
        /// </summary>
        private bool _inProgress;
        /// <summary>
        /// Non-null only while the firmware upgrade dialog is open. The receive handler tells it of
        /// each good normal response.
        /// </summary>
        private Firmware _firmware;
        /// <summary>
        /// Null while no log file is chosen. AutoFlush is set on open so each logged piece reaches
        /// the file as it is written.
        /// </summary>
        private System.IO.StreamWriter _logFile;
        // The main log takes nothing while LoggingOn is off (the firmware download turns it off).
        public bool LoggingOn = true;
        // CSV rows since the last header.
        private int LinesInBlock;

        // Probe validation
        private bool ValidateProbe;
        /// <summary>
        /// Suffixes added after each validation value. FailedStr also ends the text of the
        /// rejection box.
        /// </summary>
        private const string OkStr = "\tOK\n";
        private const string FailedStr = "\tFAILED\n";
        private const string AllPassedStr = "\nAll values passed\n";
        /// <summary>
        /// Titles of the validation result box.
        /// </summary>
        private const string ApprovedStr = "Approved";
        private const string RejectedStr = "Rejected";
        // Probe models the validation accepts: length, top mark and bottom mark in 0.1 mm.
        private static readonly UInt32[,] ProbeModels = { { 25400, 25000, 3000 }, { 22500, 21000, 3000 }, { 19100, 18000, 3000 } };

        // Auto adjust DAC: one member per item of DACRangesCB, in its order.
        public enum TDACCalibType
        {
            /// <summary>
            /// The enum values follow the DACRangesCB item indexes, since
            /// DACRangesCB_SelectedIndexChanged casts the selected index straight to this type.
            /// </summary>
            LOWER_RANGE_DAC_CALIBTYPE,
            FULL_RANGE_DAC_CALIBTYPE,
            UPPER_RANGE_DAC_CALIBTYPE,
            /// <summary>
            /// The three water members must stay after the other three. The good-poll test treats
            /// every value from this one on as a water run with a single float.
            /// </summary>
            WATER_CALIBRATE_DAC_CALIBTYPE,
            WATER_FULL_RANGE_DAC_CALIBTYPE,
            WATER_UPPER_RANGE_DAC_CALIBTYPE,
        };
        /// <summary>
        /// Starts as LOWER_RANGE (0) until DACRangesCB changes it. The second and third auto
        /// buttons set the combo first, which updates this through its change handler.
        /// </summary>
        private TDACCalibType DACCalibType;
        /// <summary>
        /// True for a whole auto adjust run. While it is true, RepeatTimer ticks go to AutoDACStep
        /// and every good response is shown as a CSV row with a good/bad verdict.
        /// </summary>
        private bool AutoDACRef;
        /// <summary>
        /// True only during the final settle step at the midpoint DAC. That step takes one poll and
        /// then ends the run.
        /// </summary>
        private bool AutoDACRefEnd;
        /// <summary>
        /// Polls sent at the current DAC step, reset to 0 by SendAutoDACStep and incremented just
        /// before each poll is sent. The receive handler reads it to tell which reply of the step
        /// it is handling.
        /// </summary>
        private UInt32 AutoDACPollCount;
        /// <summary>
        /// Replies at this step that met every threshold. AutoDACStep compares it with the number
        /// of judged polls.
        /// </summary>
        private UInt32 GoodDACPollCount;
        // DAC polls of each step; the first one is not judged.
        private const UInt32 DACPollsPerStep = 3;
        // First and last good DAC of the run, 0 while no step was good.
        private decimal _goodDACHigh;
        /// <summary>
        /// The DAC steps downward, so High keeps the first good DAC and Low is overwritten by each
        /// later good one. Both are reset to 0 at the start of each run.
        /// </summary>
        private decimal _goodDACLow;

        /// <summary>
        /// Creates an unopened port so that ClosePort and SendMsg can test IsOpen before the user
        /// picks a port.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            _serialPort = new System.IO.Ports.SerialPort();
            _rxMsg = new EZMsg();
            _txMsg = new EZMsg();
        }

        /// <summary>
        /// Event handler for received serial data.  Reads the available data and adds it to the receive buffer.
        /// Once a full message is available, it processes the message and resets the receive buffer.
        /// If the message is bad, the receive buffer is reset; if the serial port read fails, the port is closed.
        /// </summary>
        /// <param name="sender">Caller object.</param>
        /// <param name="e">Event argument indicating how many bytes were received.</param>
        private void SerialRxHandler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Runs on the port's event thread, or on SerialReadLoop's thread under Mono, so every
            // control update below goes through the Invoke helpers.
            int i;
            int n = 0;
            byte[] data = new byte[10];
            try
            {
                // Under Mono, SerialReadLoop passes the port as sender and null event arguments,
                // which is why e is never read.
                System.IO.Ports.SerialPort sp = (System.IO.Ports.SerialPort)sender;
                // The buffer is sized to the bytes available at this moment. Bytes arriving later
                // raise a later call.
                n = sp.BytesToRead;
                data = new byte[n];
                sp.Read(data, 0, n);  // read all bytes available
            }
            catch (Exception)
            {
                // After a failed read, n may still be 0, so the steps below then run with no new
                // bytes.
                if (_serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
                AppendTextBox("Serial port read error!! port closed.");
            }
            // If dumping the echoed bytes, try to remove them from the receive buffer.
            TimeSpan dT = DateTime.Now - _echoTime;
            // Example: a request sent at t = 0 whose echo never comes leaves _echoBlockChars set.
            // A reply at t = 800 ms then has the count dropped, so the reply bytes are not
            // mistaken for echo.
            if (dT.TotalMilliseconds > 750)
            {  // If there was no echo in a short time after sending bytes, stop waiting.
                _echoBlockChars = 0;
            }
            // Example: an 8-byte send sets the count to 8. An event bringing 5 bytes is all echo,
            // leaving 3 still expected. A following event of 6 bytes has its first 3 stripped, and
            // 3 bytes go on to RxBytes.
            if ((_echoOn) && (_echoBlockChars > 0))
            {  // If echoing, remove any echoed bytes.
                if (_echoBlockChars >= n)
                {  // If this message is all echoed data, skip all processing.
                    _echoBlockChars -= n;
                    return;
                }
                else
                {  // This message contains echoed bytes and received bytes. Remove the leading echoed bytes.
                    // Copies the bytes after the echo down to the start of the buffer, in place.
                    // Ascending order is needed because each read index is ahead of its write
                    // index.
                    for (i = 0; i < n - _echoBlockChars; i++)
                    {  // Shift the data to remove the echoed bytes.
                        data[i] = data[i + _echoBlockChars];
                    }
                    n -= _echoBlockChars;
                    _echoBlockChars = 0;
                    // Trims the buffer so RxBytes receives an array whose length matches n.
                    Array.Resize(ref data, n); // remove unused bytes from the original size.
                }
            }  // End of remove rx echo code.
            // Stale partial messages are dropped here, after echo removal, so a late echo cannot
            // restart the 500 ms window.
            dT = DateTime.Now - _rxTime;
            if (dT.TotalMilliseconds > 500)
            {  // If the time threshold has been passed, clear the Rx buffer.
                _rxMsg.ClearMsg();
            }
            // The start time is refreshed only when RxBytes reports that these bytes began a new
            // message, not for every chunk.
            if (_rxMsg.RxBytes(ref data, n))
            {  // Started new msg, update the "time" for the new bytes.
                _rxTime = DateTime.Now;
            }
            // Any state other than good or bad format leaves the buffer as it is, to wait for more
            // bytes.
            EZMsg.TMsgState msgState = _rxMsg.CheckMsg();  // Check if the msg is done.
            if (msgState == EZMsg.TMsgState.GOOD_MSG_STATE)
            {
                _inProgress = false;
                // If there is any code to run, store the message information.
                _rxMsg.ProcessMsg();

                // Update main form based on valid messages received.
                if ((generateCSVToolStripMenuItem.Checked) || (AutoDACRef))
                {  // If CSV selected, do not display responses.
                    // The field values are still read from _rxMsg after this call, as the normal
                    // branch below also does.
                    _rxMsg.RemoveMsg();  // Remove response to avoid clutter, but not usually dumped.  Take msg out of list.
                    // The row and its header labels are built side by side, one column at a time,
                    // so each label lines up with its value.
                    string showStr = "";
                    string headerStr = "";
                    // Pulser interrupts are used to detect if this is a good response.
                    if (_rxMsg.PulserInterrupts != uint.MaxValue)
                    {
                        // PulserInterrupts packs decimal digits: ones = Ints, tens = reads,
                        // hundreds pair = pulses, ten-thousands pair = floats, millions and up to
                        // three digits = quality. Example: 3081223 gives Ints 3, reads 2, pulses
                        // 12, floats 8, quality 3.
                        uint Ints = _rxMsg.PulserInterrupts % 10;
                        uint reads = (_rxMsg.PulserInterrupts / 10) % 10;
                        uint floats = (_rxMsg.PulserInterrupts / (10 * 10 * 100)) % 100;
                        uint pulses = (_rxMsg.PulserInterrupts / (10 * 10)) % 100;
                        uint quality = (_rxMsg.PulserInterrupts / (10 * 10 * 100 * 100)) % 1000;
                        if (AutoDACRef)
                        {  // Check whether we have a good auto calibration response.
                            // Thresholds for a good reply in a normal run. Example: 3081223 has
                            // Ints 3 ≥ 2, reads 2 = 2, floats 8 in 4..14, pulses 12 ≥ 4 and
                            // quality 3 ≤ 10, so it counts as good.
                            uint minInts = 2;
                            uint readsCount = 2;
                            uint minFloat = 4;
                            uint maxFloat = 14;
                            uint minPulses = 4;
                            uint maxQual = 10;
                            // Water runs expect one float, so fewer interrupts and readings and a
                            // lower float range are accepted. The pulse and quality limits stay
                            // the same.
                            if (DACCalibType >= TDACCalibType.WATER_CALIBRATE_DAC_CALIBTYPE)
                            {  // For water, there is only one float.
                                minInts = 1;
                                readsCount = 1;
                                minFloat = 2;
                                maxFloat = 8;
                            }
                            // A count of 0 is the reply to the set-DAC request from
                            // SendAutoDACStep, and 1 is the reply to the first poll of the step.
                            // Either one is labelled start and never counted as good.
                            if (AutoDACPollCount <= 1)
                            {
                                showStr += "start \t";
                                headerStr += "===== \t";
                            }
                            else if ((Ints >= minInts) && (reads == readsCount) && (floats >= minFloat)
                                && (floats <= maxFloat) && (pulses >= minPulses) && (quality <= maxQual))
                            {
                                showStr += "good  \t";
                                headerStr += "===== \t";
                                // AutoDACStep counts the step as good only when this reaches the
                                // number of judged polls: 2 for a normal step.
                                GoodDACPollCount++;
                            }
                            else
                            {
                                showStr += "*BAD* \t";
                                headerStr += "===== \t";
                            }
                        }  // End of process the AutoDACRef results.

                        // Only the calibration response carries RefDACmV. The box is updated to
                        // the DAC the device reports, so the next auto step counts down from the
                        // applied value.
                        if (_rxMsg.RefDACmV != uint.MaxValue)
                        {   // Only available for calib response cmd.
                            showStr += Timer2String(_rxMsg.RefDACmV, 6) + "\t";
                            headerStr += "DAC mV\t";
                            // Update the DAC level being used, not the requested level.
                            SetUDValue(RefDACUpDown, Convert.ToDecimal(_rxMsg.RefDACmV));
                        }
                        // The row prints columns in the order of the header labels: Ints, reads,
                        // floats, pulses, quality.
                        showStr += Timer2String(Ints, 4);
                        showStr += ("\t" + Timer2String(reads, 5));
                        showStr += ("\t" + Timer2String(floats, 6));
                        showStr += ("\t" + Timer2String(pulses, 6));
                        showStr += ("\t" + Timer2String(quality, 4));
                        headerStr += ("Ints\tReads\tFloats\tPulses\tQlty");
                    }
                    // Each present field below adds its column and its label together, keeping row
                    // and header aligned. Responses with different fields therefore produce
                    // different headers.
                    if (_rxMsg.ProductTemp != uint.MaxValue)
                    {
                        showStr += ("\t" + ToCelcius(_rxMsg.ProductTemp));
                        headerStr += ("\t  Temp");
                        SetTBValue(ProbeTempTB, ToCelcius(_rxMsg.ProductTemp));
                    }
                    if (_rxMsg.ProductLevel != uint.MaxValue)
                    {
                        // Levels and voltages are formatted by ToMeters and ToVolts, which have
                        // fixed decimal places and need no padding.
                        showStr += ("\t   " + ToMeters(_rxMsg.ProductLevel));
                        headerStr += ("\tProd level");
                        SetTBValue(ProductLevelTB, ToMeters(_rxMsg.ProductLevel));
                        SetTBValue(ProductLevelTB2, ToMeters(_rxMsg.ProductLevel));
                    }
                    if (_rxMsg.ProductTimer != uint.MaxValue)
                    {
                        showStr += ("\t" + Timer2String(_rxMsg.ProductTimer, 10));
                        headerStr += ("\tProd timer");
                        SetTBValue(ProductTimerTB, _rxMsg.ProductTimer.ToString());
                    }
                    if (_rxMsg.ProductWidth != uint.MaxValue)
                    {
                        showStr += ("\t" + Timer2String(_rxMsg.ProductWidth, 10));
                        headerStr += ("\tProd width");
                        SetTBValue(ProductWidthTB, _rxMsg.ProductWidth.ToString());
                    }
                    if (_rxMsg.WaterLevel != uint.MaxValue)
                    {
                        showStr += ("\t  " + ToMeters(_rxMsg.WaterLevel));
                        headerStr += ("\tH2O level");
                        SetTBValue(WaterLevelTB, ToMeters(_rxMsg.WaterLevel));
                        SetTBValue(WaterLevelTB2, ToMeters(_rxMsg.WaterLevel));
                    }
                    if (_rxMsg.WaterTimer != uint.MaxValue)
                    {
                        showStr += ("\t" + Timer2String(_rxMsg.WaterTimer, 9));
                        headerStr += ("\tH2O timer");
                        SetTBValue(WaterTimerTB, _rxMsg.WaterTimer.ToString());
                    }
                    if (_rxMsg.WaterWidth != uint.MaxValue)
                    {
                        showStr += ("\t" + Timer2String(_rxMsg.WaterWidth, 9));
                        headerStr += ("\tH2O width");
                        SetTBValue(WaterWidthTB, _rxMsg.WaterWidth.ToString());
                    }
                    if (_rxMsg.PulserVoltage != uint.MaxValue)
                    {
                        showStr += ("\t" + ToVolts(_rxMsg.PulserVoltage));
                        headerStr += ("\tPulse V");
                        SetTBValue(PulserVoltageTB, ToVolts(_rxMsg.PulserVoltage));
                    }
                    if (_rxMsg.InputVoltage != uint.MaxValue)
                    {
                        showStr += ("\t " + ToVolts(_rxMsg.InputVoltage));
                        headerStr += ("\tInput V");
                        SetTBValue(InputVoltageTB, ToVolts(_rxMsg.InputVoltage));
                    }
                    // CSV row(s) are complete, display them.
                    headerStr = headerStr.Trim();
                    // A header made of only the verdict marker trims to "=====", 5 characters.
                    // Such a row prints without a header and does not count toward the 20-row
                    // block.
                    if (headerStr.Length > 5)
                    {  // add a header to the output, but only periodically.
                        // A header is printed before the first row and then once every 20 counted
                        // rows. LinesInBlock is preset to 20 when CSV mode or an auto run starts,
                        // so the first row gets one.
                        if (LinesInBlock >= 20)
                        {
                            AppendTextBox(headerStr + "\n");
                            LinesInBlock = 0;
                        }
                        LinesInBlock++;
                    }
                    AppendTextBox(showStr + "\n");
                    // Applies to every CSV-mode response, not only auto runs. The check is 5000
                    // mV, i.e. 5 V or less. An absent voltage holds uint.MaxValue and does not
                    // trip it.
                    if (_rxMsg.PulserVoltage <= 5000)
                    {  // handle a failure / reset issue by aborting the auto-calib.
                        AppendTextBox("\n\nBAD Pulser voltage!!!\n");
                        // The flags are cleared here, at once on the receiving thread, as well as
                        // by StopAuto, which runs on the UI thread through Invoke.
                        AutoDACRefEnd = false;
                        AutoDACRef = false;
                        StopAuto();
                        // The box is modal and blocks this handler until it is dismissed, so no
                        // further bytes are processed meanwhile.
                        System.Windows.Forms.MessageBox.Show("BAD pulser voltage - FAIL!!", "EZProtocol",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {  // true for "normal" responses.
                    // The listing is built before RemoveMsg, with the raw and hex menu options
                    // deciding its detail.
                    string msgStr = _rxMsg.DebugStr(showRawDataToolStripMenuItem.Checked, showHexDataToolStripMenuItem.Checked);
                    _rxMsg.RemoveMsg();  // Red process message, and take msg out of list.
                    AppendTextBox(msgStr);

                    // Notifies the upgrade dialog only for normal responses. Replies handled in
                    // CSV mode do not reach it.
                    if (_firmware != null)
                    {   // Allow firmware upgrade to end after a message is processed.
                        _firmware.GoodSerialPortResponse();
                    }
                    // Update the GUI items, if the values changed.
                    if (_rxMsg.ErrorCode != EZMsg.TErrorCode.UNDEFINED_ERROR)
                    { AppendTextBox("ErrorCode \t= " + _rxMsg.ErrorCode.ToString() + "\n"); }
                    // OEMName and the other string fields are absent when empty, not when they
                    // hold uint.MaxValue.
                    if (_rxMsg.OEMName.Length > 0)
                    { AppendTextBox("OEMName \t= " + _rxMsg.OEMName + "\n"); }
                    if (_rxMsg.ProtocolVersion != uint.MaxValue)
                    {
                        // The version words are turned to text by EZMsg.UInt32ToVersion for both
                        // the log and the box.
                        AppendTextBox("Protocol Ver \t= " + EZMsg.UInt32ToVersion(_rxMsg.ProtocolVersion) + "\n");
                        SetTBValue(ProtocolVersionTB, EZMsg.UInt32ToVersion(_rxMsg.ProtocolVersion));
                    }
                    if (_rxMsg.FWVersion != uint.MaxValue)
                    {
                        AppendTextBox("FWVersion \t= " + EZMsg.UInt32ToVersion(_rxMsg.FWVersion) + "\n");
                        SetTBValue(FWVersionTB, EZMsg.UInt32ToVersion(_rxMsg.FWVersion));
                    }
                    if (_rxMsg.BTVersion != uint.MaxValue)
                    {
                        AppendTextBox("BTVersion \t= " + EZMsg.UInt32ToVersion(_rxMsg.BTVersion) + "\n");
                        SetTBValue(FWVersionTB, EZMsg.UInt32ToVersion(_rxMsg.BTVersion));
                    }
                    if (_rxMsg.SerialNumber.Length > 0)
                    {
                        AppendTextBox("SerialNumber \t= " + _rxMsg.SerialNumber + "\n");
                        SetTBValue(SerialNumberTB, _rxMsg.SerialNumber);
                    }
                    if (_rxMsg.UUID.Length > 0)
                    { AppendTextBox("UUID        \t= " + ByteArray2HexString(ref _rxMsg.UUID) + "\n"); }
                    if (_rxMsg.Addr != uint.MaxValue)
                    {
                        AppendTextBox("Address      \t= " + _rxMsg.Addr.ToString() + "\n");
                        SetTBValue(AddressTB, _rxMsg.Addr.ToString());
                    }
                    if (_rxMsg.DeviceType != uint.MaxValue)
                    {
                        // Known device types print their name. Any other value prints its number
                        // and is still passed to the combo boxes, where SetCBValue ignores indexes
                        // out of range.
                        switch ((EZMsg.EDeviceType)_rxMsg.DeviceType)
                        {
                            case EZMsg.EDeviceType.BOOT_DEVICE_TYPE:
                                AppendTextBox("DeviceType \t= BOOT \n");
                                break;
                            case EZMsg.EDeviceType.PROBE_DEVICE_TYPE:
                                AppendTextBox("DeviceType \t= PROBE \n");
                                break;
                            case EZMsg.EDeviceType.SENSOR_DEVICE_TYPE:
                                AppendTextBox("DeviceType \t= SENSOR \n");
                                break;
                            default:
                                AppendTextBox("DeviceType \t= UNKNOWN " + _rxMsg.DeviceType.ToString() + "\n");
                                break;
                        }   // End of 0.0.7 Device type decoder.
                        // The device type number is used directly as the item index of both device
                        // type combo boxes.
                        SetCBValue(DeviceTypesCB, (int)_rxMsg.DeviceType);
                        SetCBValue(DeviceTypeCB, (int)_rxMsg.DeviceType);
                    }  // End of handle 0.0.7 message DeviceType values.
                    if (_rxMsg.ProductLevel != uint.MaxValue)
                    {
                        AppendTextBox("ProductLevel \t= " + ToMeters(_rxMsg.ProductLevel) + "\n");
                        SetTBValue(ProductLevelTB, ToMeters(_rxMsg.ProductLevel));
                        SetTBValue(ProductLevelTB2, ToMeters(_rxMsg.ProductLevel));  // Backup TB
                    }
                    // Offsets can be negative. ToMeters reinterprets the unsigned word as Int32,
                    // so 0xFFFFFC18 prints as -0.1000.
                    if (_rxMsg.ProductOffset != uint.MaxValue)
                    {
                        AppendTextBox("Product Off\t= " + ToMeters(_rxMsg.ProductOffset) + "\n");
                        SetTBValue(ProductOffsetTB, ToMeters(_rxMsg.ProductOffset));
                    }
                    if (_rxMsg.ProductTimer != uint.MaxValue)
                    {
                        AppendTextBox("ProductTimer \t= " + _rxMsg.ProductTimer.ToString() + "\n");
                        SetTBValue(ProductTimerTB, _rxMsg.ProductTimer.ToString());
                    }
                    if (_rxMsg.ProductWidth != uint.MaxValue)
                    {
                        AppendTextBox("ProductWidth \t= " + _rxMsg.ProductWidth.ToString() + "\n");
                        SetTBValue(ProductWidthTB, _rxMsg.ProductWidth.ToString());
                    }
                    if (_rxMsg.ProductVolume != uint.MaxValue)
                    { AppendTextBox("ProductVolume \t= " + _rxMsg.ProductVolume.ToString() + "\n"); }
                    if (_rxMsg.WaterLevel != uint.MaxValue)
                    {
                        AppendTextBox("WaterLevel \t= " + ToMeters(_rxMsg.WaterLevel) + "\n");
                        SetTBValue(WaterLevelTB, ToMeters(_rxMsg.WaterLevel));
                        SetTBValue(WaterLevelTB2, ToMeters(_rxMsg.WaterLevel));  // Backup TB
                    }
                    if (_rxMsg.WaterOffset != uint.MaxValue)
                    {
                        AppendTextBox("WaterOffset \t= " + ToMeters(_rxMsg.WaterOffset) + "\n");
                        SetTBValue(WaterOffsetTB, ToMeters(_rxMsg.WaterOffset));
                    }
                    if (_rxMsg.WaterTimer != uint.MaxValue)
                    {
                        AppendTextBox("WaterTimer \t= " + _rxMsg.WaterTimer.ToString() + "\n");
                        SetTBValue(WaterTimerTB, _rxMsg.WaterTimer.ToString());
                    }
                    if (_rxMsg.WaterWidth != uint.MaxValue)
                    {
                        AppendTextBox("WaterWidth \t= " + _rxMsg.WaterWidth.ToString() + "\n");
                        SetTBValue(WaterWidthTB, _rxMsg.WaterWidth.ToString());
                    }
                    if (_rxMsg.WaterVolume != uint.MaxValue)
                    { AppendTextBox("WaterVolume \t= " + _rxMsg.WaterVolume.ToString() + "\n"); }
                    if (_rxMsg.DeviceStatus != uint.MaxValue)
                    {
                        // Every status value selects both a log line and the short text shown in
                        // DeviceStatusTB. Unknown values show UNKNOWN in the box and the number in
                        // the log.
                        switch ((EZMsg.EDeviceStatus)_rxMsg.DeviceStatus)
                        {
                            case EZMsg.EDeviceStatus.IN_BOOT_OK_STATUS:
                                AppendTextBox("DeviceStatus \t= IN_BOOT_OK \n");
                                SetTBValue(DeviceStatusTB, "IN_BOOT_OK");
                                break;
                            case EZMsg.EDeviceStatus.IN_BOOT_ERR_STATUS:
                                AppendTextBox("DeviceStatus \t= IN_BOOT_ERR \n");
                                SetTBValue(DeviceStatusTB, "IN_BOOT_ERR");
                                break;
                            case EZMsg.EDeviceStatus.PROBE_OK_STATUS:
                                AppendTextBox("DeviceStatus \t= PROBE_OK \n");
                                SetTBValue(DeviceStatusTB, "PROBE_OK");
                                break;
                            case EZMsg.EDeviceStatus.PROBE_SINGLE_FLOAT_STATUS:
                                AppendTextBox("DeviceStatus \t= PROBE_SINGLE_FLOAT \n");
                                SetTBValue(DeviceStatusTB, "PROBE_SINGLE_FLOAT");
                                break;
                            case EZMsg.EDeviceStatus.PROBE_NO_FLOATS_STATUS:
                                AppendTextBox("DeviceStatus \t= PROBE_NO_FLOATS\n");
                                SetTBValue(DeviceStatusTB, "PROBE_NO_FLOATS");
                                break;
                            case EZMsg.EDeviceStatus.PROBE_ERR_STATUS:
                                AppendTextBox("DeviceStatus \t= PROBE_ERR \n");
                                SetTBValue(DeviceStatusTB, "PROBE_ERR");
                                break;
                            case EZMsg.EDeviceStatus.SENSOR_OK_STATUS:
                                AppendTextBox("DeviceStatus \t= SENSOR_OK \n");
                                SetTBValue(DeviceStatusTB, "SENSOR_OK");
                                break;
                            case EZMsg.EDeviceStatus.SENSOR_ALARM_STATUS:
                                AppendTextBox("DeviceStatus \t= SENSOR_ALARM \n");
                                SetTBValue(DeviceStatusTB, "SENSOR_ALARM");
                                break;
                            case EZMsg.EDeviceStatus.SENSOR_NO_FLOAT_STATUS:
                                AppendTextBox("DeviceStatus \t= SENSOR_NO_FLOAT \n");
                                SetTBValue(DeviceStatusTB, "SENSOR_NO_FLOAT");
                                break;
                            case EZMsg.EDeviceStatus.SENSOR_ERR_STATUS:
                                AppendTextBox("DeviceStatus \t= SENSOR_ERR \n");
                                SetTBValue(DeviceStatusTB, "SENSOR_ERR");
                                break;
                            case EZMsg.EDeviceStatus.SENSOR_UNDEFINED_EZSTATUS:
                                AppendTextBox("DeviceStatus \t= SENSOR_UNDEFINED \n");
                                SetTBValue(DeviceStatusTB, "SENSOR_UNDEFINED");
                                break;
                            case EZMsg.EDeviceStatus.GOING_TO_BOOT_EZSTATUS:
                                AppendTextBox("DeviceStatus \t= GOING To BOOT \n");
                                SetTBValue(DeviceStatusTB, "GOING_TO_BOOT");
                                break;
                            case EZMsg.EDeviceStatus.GOING_TO_APP_EZSTATUS:
                                AppendTextBox("DeviceStatus \t= GOING to App \n");
                                SetTBValue(DeviceStatusTB, "GOING_TO_APP");
                                break;
                            default:
                                AppendTextBox("DeviceStatus \t= UNKNOWN " + _rxMsg.DeviceStatus.ToString() + "\n");
                                SetTBValue(DeviceStatusTB, "UNKNOWN");
                                break;
                        }   // End of 0.0.7 Device status decoder.
                    }  // End of handle 0.0.7 message DeviceStatus values.
                    if (_rxMsg.ProductTemp != uint.MaxValue)
                    {
                        AppendTextBox("ProductTemp \t= " + ToCelcius(_rxMsg.ProductTemp) + "\n");
                        SetTBValue(ProbeTempTB, ToCelcius(_rxMsg.ProductTemp));
                    }
                    // Probe but not sensor message do not send this.
                    if (_rxMsg.uProcessadorTemp != uint.MaxValue)
                    {
                        AppendTextBox("uProcTemp \t= " + ToCelcius(_rxMsg.uProcessadorTemp) + "\n");
                        SetTBValue(ProcessorTempTB, ToCelcius(_rxMsg.uProcessadorTemp));
                    }
                    if (_rxMsg.ReadRate != uint.MaxValue)
                    { AppendTextBox("ReadRate \t= " + _rxMsg.ReadRate.ToString() + "\n"); }
                    if (_rxMsg.UnitsType != uint.MaxValue)
                    {
                        // UnitsType, TankType and ProductionState are used as item indexes of
                        // their combo boxes, just as the set-config request sends those indexes
                        // back.
                        AppendTextBox("UnitsType \t= " + _rxMsg.UnitsType.ToString() + "\n");
                        // If UnitsType is updated, update UI.
                        SetCBValue(UnitsCB, (int)_rxMsg.UnitsType);
                    }
                    if (_rxMsg.TankCapacity != uint.MaxValue)
                    {
                        AppendTextBox("TankCapacity \t= " + _rxMsg.TankCapacity.ToString() + "L\n");
                        SetTBValue(TankCapacityTB, _rxMsg.TankCapacity.ToString());
                    }
                    if (_rxMsg.ProbeTop01mm != uint.MaxValue)
                    { AppendTextBox("Top mark \t= " + ToMeters(_rxMsg.ProbeTop01mm) + "\n"); }
                    if (_rxMsg.ProbeBottom01mm != uint.MaxValue)
                    { AppendTextBox("Bottom mark \t= " + ToMeters(_rxMsg.ProbeBottom01mm) + "\n"); }
                    if (_rxMsg.TankType != uint.MaxValue)
                    {
                        AppendTextBox("TankType \t= " + _rxMsg.TankType.ToString() + "\n");
                        SetCBValue(TankTypeCB, (int)_rxMsg.TankType);
                    }
                    if (_rxMsg.ProductionState != uint.MaxValue)
                    {
                        // There is no default case, so a state outside the listed members prints
                        // no line but is still offered to ProductionStateCB.
                        switch ((EZMsg.EProductionState)_rxMsg.ProductionState)
                        {
                            case EZMsg.EProductionState.IN_BOOT_PSTATE:
                                AppendTextBox("Manu state \t= IN_BOOT\n");
                                break;
                            case EZMsg.EProductionState.IN_APP_NOT_INITIALIZED_PSTATE:
                                AppendTextBox("Manu state \t= IN_APP_NOT_INITIALIZED\n");
                                break;
                            case EZMsg.EProductionState.HARDWARE_TEST_OK_PSTATE:
                                AppendTextBox("Manu state \t= HARDWARE_TEST_OK\n");
                                break;
                            case EZMsg.EProductionState.INIT_CONFIG_OK_PSTATE:
                                AppendTextBox("Manu state \t= INIT_CONFIG_OK\n");
                                break;
                            case EZMsg.EProductionState.CALIBRATED_PSTATE:
                                AppendTextBox("Manu state \t= CALIBRATED\n");
                                break;
                            case EZMsg.EProductionState.BURNTIN_PSTATE:
                                AppendTextBox("Manu state \t= BURNTIN\n");
                                break;
                            case EZMsg.EProductionState.PROBE_OK_PSTATE:
                                AppendTextBox("Manu state \t= PROBE_OK\n");
                                break;
                        }
                        SetCBValue(ProductionStateCB, (int)_rxMsg.ProductionState);
                    }
                    if (_rxMsg.PulseVelocity != uint.MaxValue)
                    {
                        AppendTextBox("Pulse Vel \t= " + _rxMsg.PulseVelocity.ToString() + "\n");
                        SetTBValue(PulseVelicityTB, _rxMsg.PulseVelocity.ToString());
                    }
                    if (_rxMsg.ProbeLength != uint.MaxValue)
                    { AppendTextBox("ProbeLength \t= " + ToMeters(_rxMsg.ProbeLength) + "\n"); }
                    if (_rxMsg.HasWaterFloat != uint.MaxValue)
                    { AppendTextBox("HasWaterFloat \t= " + _rxMsg.HasWaterFloat.ToString() + "\n"); }
                    if (_rxMsg.PulserVoltage != uint.MaxValue)
                    {
                        AppendTextBox("Pulse V  \t= " + ToVolts(_rxMsg.PulserVoltage) + "\n");
                        SetTBValue(PulserVoltageTB, ToVolts(_rxMsg.PulserVoltage));
                    }
                    if (_rxMsg.InputVoltage != uint.MaxValue)
                    {
                        AppendTextBox("Input V \t= " + ToVolts(_rxMsg.InputVoltage) + "\n");
                        SetTBValue(InputVoltageTB, ToVolts(_rxMsg.InputVoltage));
                    }
                    if (_rxMsg.RefDACmV != uint.MaxValue)
                    {
                        // Both the stored DAC and the one currently in use are logged. Only the
                        // stored one updates the box that later set requests read.
                        AppendTextBox("RefDAC mV \t= " + _rxMsg.RefDACmV.ToString() + "\n");
                        AppendTextBox("CurDAC mV \t= " + _rxMsg.curRefDACmV.ToString() + "\n");
                        // Show the DAC being used, not the requested DAC value.
                        SetUDValue(RefDACUpDown, Convert.ToDecimal(_rxMsg.RefDACmV));
                    }
                    if (_rxMsg.VRefSlope != uint.MaxValue)
                    {
                        AppendTextBox("VRef slope \t= " + _rxMsg.VRefSlope.ToString() + "\n");
                        AppendTextBox("Cur  slope \t= " + _rxMsg.curVRefSlope.ToString() + "\n");
                        // Like the other numeric boxes, the slope box is updated only when the
                        // value lies inside its Minimum..Maximum range, or SetUDValue leaves it
                        // unchanged.
                        SetUDValue(DACSlopeUpDn, Convert.ToDecimal(_rxMsg.VRefSlope));
                    }
                    if (_rxMsg.FilterDepth != uint.MaxValue)
                    { AppendTextBox("FilterDepth \t= " + _rxMsg.FilterDepth.ToString() + "\n"); }
                    if (_rxMsg.PWMChargeTimeMS != uint.MaxValue)
                    {
                        AppendTextBox("Charge ms \t= " + _rxMsg.PWMChargeTimeMS.ToString() + "\n");
                        SetUDValue(ChargeMSUpDown, Convert.ToDecimal(_rxMsg.PWMChargeTimeMS));
                    }
                    if (_rxMsg.PWMPeriodCycles != uint.MaxValue)
                    {
                        AppendTextBox("PWM Period \t= " + _rxMsg.PWMPeriodCycles.ToString() + "\n");
                        SetUDValue(PeriodUpDown, Convert.ToDecimal(_rxMsg.PWMPeriodCycles));
                    }
                    if (_rxMsg.PWMDutyCycles != uint.MaxValue)
                    {
                        AppendTextBox("PWM Duty \t= " + _rxMsg.PWMDutyCycles.ToString() + "\n");
                        SetUDValue(DutyUpDown, Convert.ToDecimal(_rxMsg.PWMDutyCycles));
                    }
                    if (_rxMsg.PulseWidthUS != uint.MaxValue)
                    {
                        AppendTextBox("Pulse width \t= " + _rxMsg.PulseWidthUS.ToString() + "\n");
                        SetUDValue(WidthUsUpDown, Convert.ToDecimal(_rxMsg.PulseWidthUS));
                    }
                    if (_rxMsg.ResetReason != uint.MaxValue)
                    {
                        // Reset causes are printed by name. Any other value prints its number.
                        switch ((EZMsg.EResetReason)_rxMsg.ResetReason)
                        {
                            case EZMsg.EResetReason.RESET_REASON_POR:
                                AppendTextBox("Reset reason \t= POR\n");
                                break;
                            case EZMsg.EResetReason.RESET_REASON_BOD12:
                                AppendTextBox("Reset reason \t= BOD12\n");
                                break;
                            case EZMsg.EResetReason.RESET_REASON_BOD33:
                                AppendTextBox("Reset reason \t= BOD33\n");
                                break;
                            case EZMsg.EResetReason.RESET_REASON_EXT:
                                AppendTextBox("Reset reason \t= External\n");
                                break;
                            case EZMsg.EResetReason.RESET_REASON_WDT:
                                AppendTextBox("Reset reason \t= WDT\n");
                                break;
                            case EZMsg.EResetReason.RESET_REASON_SYST:
                                AppendTextBox("Reset reason \t= System\n");
                                break;
                            default:
                                AppendTextBox("Reset reason \t= UNKNOWN " + _rxMsg.ResetReason.ToString() + "\n");
                                break;
                        }
                    }
                    if (_rxMsg.PulserInterrupts != uint.MaxValue)
                    {
                        // This listing reads the counters as the CSV row does: pulses from the
                        // hundreds pair and floats from the ten-thousands pair. For example,
                        // 12345621 gives pulses 56 and floats 34.
                        uint Ints = _rxMsg.PulserInterrupts % 10;
                        // The same digit decoding is used as for the CSV row, with the values
                        // written out by name.
                        uint reads = (_rxMsg.PulserInterrupts / 10) % 10;
                        uint floats = (_rxMsg.PulserInterrupts / (10 * 10 * 100)) % 100;
                        uint pulses = (_rxMsg.PulserInterrupts / (10 * 10)) % 100;
                        uint quality = (_rxMsg.PulserInterrupts / (10 * 10 * 100 * 100)) % 1000;
                        AppendTextBox("Pulser ints \t= " + Ints.ToString() + ",  Readings " + reads.ToString()
                            + ",  Floats " + floats.ToString() + ",  Pulses " + pulses.ToString()
                            + ",  Quality " + quality.ToString() + "\n");
                    }
                    // X4 pads to at least four hex digits, so 0x3A prints as 0x003A.
                    if (_rxMsg.BTCrc != uint.MaxValue)
                    { AppendTextBox("BTCrc         \t= 0x" + _rxMsg.BTCrc.ToString("X4") + "\n"); }
                    if (_rxMsg.BTStatus != uint.MaxValue)
                    { AppendTextBox("BTStatus \t= " + _rxMsg.BTStatus.ToString() + "\n"); }
                    if (_rxMsg.BTPageNumber != uint.MaxValue)
                    { AppendTextBox("BTPageNumber \t= " + _rxMsg.BTPageNumber.ToString() + "\n"); }
                    if (_rxMsg.BTErrorCode != EZMsg.TErrorCode.UNDEFINED_ERROR)
                    { AppendTextBox("BTErrorCode \t= " + _rxMsg.BTErrorCode.ToString() + "\n"); }
                    if (_rxMsg.FTErrorCode != EZMsg.TErrorCode.UNDEFINED_ERROR)
                    {
                        // Codes without a case of their own fall back to the enum's own name or
                        // number through ToString.
                        switch (_rxMsg.FTErrorCode)
                        {
                            case EZMsg.TErrorCode.NO_PROTOCOL_ERROR:
                                AppendTextBox("FTErroCode \t= NO_PROTOCOL_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.UNSUPPORTED_FIELD_ERROR:
                                AppendTextBox("FTErroCode \t= UNSUPPORTED_FIELD_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.UNKNOWN_FIELD_ERROR:
                                AppendTextBox("FTErroCode \t= UNKNOWN_FIELD_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BCD_FORMAT_ERROR:
                                AppendTextBox("FTErroCode \t= BCD_FORMAT_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.ASCII_FORMAT_ERROR:
                                AppendTextBox("FTErroCode \t= ASCII_FORMAT_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.HEX_FORMAT_ERROR:
                                AppendTextBox("FTErroCode \t= HEX_FORMAT_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BUFFER_OVERFLOW_ERROR:
                                AppendTextBox("FTErroCode \t= BUFFER_OVERFLOW_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.DEVICE_TYPE_ERROR:
                                AppendTextBox("FTErroCode \t= DEVICE_TYPE_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.NO_ADDRESS_ERROR:
                                AppendTextBox("FTErroCode \t= NO_ADDRESS_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.WRONG_ADDRESS_ERROR:
                                AppendTextBox("FTErroCode \t= WRONG_ADDRESS_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_PAGE_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_PAGE_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_ERASE_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_ERASE_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_WRITE_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_WRITE_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_READ_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_READ_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_VERIFY_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_VERIFY_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.BAD_CRC_ERROR:
                                AppendTextBox("FTErroCode \t= BAD_CRC_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.APP_VERIFY_FAILED_ERROR:
                                AppendTextBox("FTErroCode \t= APP_VERIFY_FAILED_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.CONFIG_LOCKED_ERROR:
                                AppendTextBox("FTErroCode \t= CONFIG_LOCKED_ERROR\n");
                                break;
                            case EZMsg.TErrorCode.TIMER_BAD_ERROR:
                                AppendTextBox("FTErroCode \t= TIMER_BAD_ERROR\n");
                                break;
                            default:
                                AppendTextBox("FTErroCode \t= " + _rxMsg.FTErrorCode.ToString() + "\n");
                                break;
                        }
                    }

                    // Runs on the first normal good response after the validate button, whatever
                    // request it answers. While CSV mode is on, responses take the other branch
                    // and the flag stays set.
                    if (ValidateProbe)
                    {  // Auto validation of a probe - if all values are good, show a message.
                        // Cleared first so one click yields at most one report.
                        ValidateProbe = false;  // Prepare a single validation per click.
                        // PassedValidation tracks values out of range and AllValuesPresent tracks
                        // missing fields. Either one failing rejects the probe.
                        bool PassedValidation = true;
                        bool AllValuesPresent = true;
                        // Show a "test report" message with all the values acceptable.
                        string showStr = "\n\nProbe validation\n";
                        if (_rxMsg.FWVersion != uint.MaxValue)
                        { showStr += "FWVersion \t= " + EZMsg.UInt32ToVersion(_rxMsg.FWVersion) + "\n"; }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.SerialNumber.Length > 0)
                        { showStr += "SerialNumber \t= " + _rxMsg.SerialNumber + "\n"; }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.PulseVelocity != uint.MaxValue)
                        {
                            showStr += "Pulse Velocity \t= " + _rxMsg.PulseVelocity.ToString() + "us/m";
                            // Pulse velocity passes at 180 to 182 us/m, inclusive.
                            if ((_rxMsg.PulseVelocity >= 180) && (_rxMsg.PulseVelocity <= 182))
                            { showStr += " " + OkStr; }
                            else
                            { showStr += " " + FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.PulserVoltage != uint.MaxValue)
                        {
                            showStr += "Pulse Volts \t= " + ToVolts(_rxMsg.PulserVoltage);
                            // Raw values are in mV, so 35000..42000 passes 35.000 V to 42.000 V.
                            if ((_rxMsg.PulserVoltage >= 35000) && (_rxMsg.PulserVoltage <= 42000))
                            { showStr += OkStr; }
                            else
                            { showStr += FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.InputVoltage != uint.MaxValue)
                        {
                            showStr += "Input Volts \t= " + ToVolts(_rxMsg.InputVoltage);
                            // Input voltage passes at 4.000 V to 4.800 V.
                            if ((_rxMsg.InputVoltage >= 4000) && (_rxMsg.InputVoltage <= 4800))
                            { showStr += " " + OkStr; }
                            else
                            { showStr += " " + FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.ProductTemp != uint.MaxValue)
                        {
                            showStr += "ProductTemp \t= " + ToCelcius(_rxMsg.ProductTemp);
                            // Temperatures are in 0.01 C, so 1500..4500 passes 15.00 C to 45.00 C.
                            if ((_rxMsg.ProductTemp >= 1500) && (_rxMsg.ProductTemp <= 4500))
                            { showStr += " " + OkStr; }
                            else
                            { showStr += " " + FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.uProcessadorTemp != uint.MaxValue)
                        {
                            showStr += "ProcessorTemp \t= " + ToCelcius(_rxMsg.uProcessadorTemp);
                            // The processor range is wider at the top: 15.00 C to 50.00 C.
                            if ((_rxMsg.uProcessadorTemp >= 1500) && (_rxMsg.uProcessadorTemp <= 5000))
                            { showStr += " " + OkStr; }
                            else
                            { showStr += " " + FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.ProductLevel != uint.MaxValue)
                        {
                            showStr += "Product Level \t= " + ToMeters(_rxMsg.ProductLevel);
                            // Levels are in 0.1 mm, so 11900..12100 passes 1.1900 m to 1.2100 m of
                            // product.
                            if ((_rxMsg.ProductLevel >= 11900) && (_rxMsg.ProductLevel <= 12100))
                            { showStr += OkStr; }
                            else
                            { showStr += FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.WaterLevel != uint.MaxValue)
                        {
                            showStr += "Water Level \t= " + ToMeters(_rxMsg.WaterLevel);
                            // Water passes at 0.2900 m to 0.3100 m.
                            if ((_rxMsg.WaterLevel >= 2900) && (_rxMsg.WaterLevel <= 3100))
                            { showStr += OkStr; }
                            else
                            { showStr += FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        // The expected top mark follows from the probe length. The three accepted
                        // lengths and their marks equal the rows of ProbeModels.
                        uint LengthLimit = 0;
                        if (_rxMsg.ProbeLength != uint.MaxValue)
                        {
                            showStr += "Probe Length \t= " + ToMeters(_rxMsg.ProbeLength);
                            if (_rxMsg.ProbeLength == 25400)
                            {  // 25" probe. 24"
                                LengthLimit = 25000;
                                showStr += OkStr;
                            }
                            else if (_rxMsg.ProbeLength == 22500)
                            {  // 22" probe. 21"
                                LengthLimit = 21000;
                                showStr += OkStr;
                            }
                            else if (_rxMsg.ProbeLength == 19100)
                            {  // 18" probe. 18" turned into a shorter length
                                LengthLimit = 18000;
                                showStr += OkStr;
                            }
                            else
                            {  // For a 15" probe, bad top mark has wrong length "accepted"
                                // An unlisted length fails. Its expected top mark is set 0.1 m
                                // below the length, so the top mark line is judged against that
                                // figure.
                                LengthLimit = _rxMsg.ProbeLength - 1000;
                                showStr += FailedStr; PassedValidation = false;
                            }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.ProbeTop01mm != uint.MaxValue)
                        {
                            showStr += "Top mark \t= " + ToMeters(_rxMsg.ProbeTop01mm);
                            // The top mark must equal the expected value exactly. With the length
                            // field absent, the expected value stays 0.
                            if (_rxMsg.ProbeTop01mm == LengthLimit)
                            { showStr += OkStr; }
                            else
                            { showStr += FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        if (_rxMsg.ProbeBottom01mm != uint.MaxValue)
                        {
                            showStr += "Bottom mark \t= " + ToMeters(_rxMsg.ProbeBottom01mm);
                            // Every accepted model has its bottom mark at exactly 3000, i.e.
                            // 0.3000 m.
                            if (_rxMsg.ProbeBottom01mm == 3000)
                            { showStr += OkStr; }
                            else
                            { showStr += FailedStr; PassedValidation = false; }
                        }
                        else
                        { AllValuesPresent = false; }
                        AppendTextBox(showStr);
                        // A missing field prints no line of its own but still leads to the
                        // Rejected box.
                        if (PassedValidation && AllValuesPresent)
                        {
                            System.Windows.Forms.MessageBox.Show(showStr + AllPassedStr, ApprovedStr,
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                        else
                        {  // Fail message is different than any passing values.
                            // FailedStr is appended so the rejection text ends with a FAILED line
                            // even when every printed value was OK.
                            System.Windows.Forms.MessageBox.Show(showStr + FailedStr, RejectedStr,
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }
                }
            }
            else if (msgState == EZMsg.TMsgState.BAD_FORMAT_MSG_STATE)
            {
                // A malformed message is dropped whole, and the next bytes start a new one.
                _rxMsg.ClearMsg();
                _inProgress = false;
            }
        }

        //
        // Form, menus and log
        //
        private void Form1_Load(object sender, EventArgs e)
        {
            // Ports are listed once, at load. A port that appears later is not offered until the
            // program restarts.
            foreach (string portName in System.IO.Ports.SerialPort.GetPortNames())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(portName);
                item.Click += SelectPort_Click;
                selectPortToolStripMenuItem.DropDownItems.Add(item);
            }
        }

        private void SelectPort_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // Unchecks every port item and closes the current port before the new one is opened.
            ClosePort();
            try
            {
                // A new port object replaces the old one, with 9600 baud, 8 data bits, no parity
                // and one stop bit.
                _serialPort = new System.IO.Ports.SerialPort(item.Text, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                _serialPort.DataReceived += SerialRxHandler;
                // If Open throws, the item stays unchecked and the failure is logged by the catch
                // below.
                _serialPort.Open();
                item.Checked = true;
                AppendTextBox(item.Text + " opened\n");
                // Mono is detected by the presence of its runtime type.
                if (Type.GetType("Mono.Runtime") != null)
                {   // Mono's SerialPort never raises DataReceived, so a thread hands on the bytes.
                    System.Threading.Thread reader = new System.Threading.Thread(SerialReadLoop);
                    // Background threads do not keep the process alive, so closing the form ends
                    // the reader.
                    reader.IsBackground = true;
                    reader.Start(_serialPort);
                }
            }
            catch (Exception ex)
            {
                AppendTextBox(item.Text + " open failed: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Polls every 10 ms and calls SerialRxHandler on this thread while the port is open.
        /// Closing the port ends the loop.
        /// </summary>
        private void SerialReadLoop(object port)
        {
            System.IO.Ports.SerialPort sp = (System.IO.Ports.SerialPort)port;
            try
            {
                while (sp.IsOpen)
                {
                    if (sp.BytesToRead > 0)
                        SerialRxHandler(sp, null);
                    else
                        System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception)
            {   // The port or the form was closed under the reader, which ends with it.
            }
        }

        private void ClosePort()
        {
            foreach (ToolStripMenuItem item in selectPortToolStripMenuItem.DropDownItems)
            {
                item.Checked = false;
            }
            // The port may be the unopened one made by the constructor, so IsOpen is checked
            // before closing.
            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is stopped first so that no tick tries to send while the port is being
            // closed.
            RepeatTimer.Stop();
            ClosePort();
            // Reuses the menu handler, which does nothing when no log file is open.
            closeLogFileToolStripMenuItem_Click(sender, e);
        }

        private void MainForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MessageBox.Show(Application.ProductName + " " + Application.ProductVersion, "About");
        }

        private void clearLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SerialLogTB.Clear();
        }

        private void logToFIleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Log files (*.txt)|*.txt|All files (*.*)|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    closeLogFileToolStripMenuItem_Click(sender, e);
                    // StreamWriter with a path overwrites any file of that name. The previous log
                    // is closed first so only one file is open.
                    _logFile = new System.IO.StreamWriter(dialog.FileName);
                    _logFile.AutoFlush = true;
                }
            }
        }

        private void closeLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_logFile != null)
            {
                _logFile.Close();
                _logFile = null;
            }
        }

        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void upgradeFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ShowDialog is modal, so _firmware stays set for the life of the dialog and is
            // disposed when it returns.
            using (_firmware = new Firmware(this))
            {
                _firmware.ShowDialog(this);
            }
            // Cleared after disposal so the receive handler stops notifying a closed dialog.
            _firmware = null;
        }

        private void showRawDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showRawDataToolStripMenuItem.Checked = !showRawDataToolStripMenuItem.Checked;
        }

        private void showHexDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showHexDataToolStripMenuItem.Checked = !showHexDataToolStripMenuItem.Checked;
        }

        private void commsEchoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            commsEchoToolStripMenuItem.Checked = !commsEchoToolStripMenuItem.Checked;
            // With echo off, SendMsg expects no echoed bytes and nothing is stripped.
            _echoOn = commsEchoToolStripMenuItem.Checked;
        }

        private void generateCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            generateCSVToolStripMenuItem.Checked = !generateCSVToolStripMenuItem.Checked;
            if (generateCSVToolStripMenuItem.Checked)
            {   // The first row gets its header.
                // Forces a header before the first CSV row.
                LinesInBlock = 20;
            }
        }

        private void repeatLastPollToolStripMenuItem_Click(object sender, EventArgs e)
        {
            repeatLastPollToolStripMenuItem.Checked = !repeatLastPollToolStripMenuItem.Checked;
            // The same timer also drives auto adjust runs, which start it through
            // RepeatTimer.Start without checking this menu item.
            RepeatTimer.Enabled = repeatLastPollToolStripMenuItem.Checked;
        }

        private void RepeatTimer_Tick(object sender, EventArgs e)
        {
            // During an auto run, ticks drive the DAC steps instead of repeating the status poll.
            if (AutoDACRef)
            {
                AutoDACStep();
            }
            else
            {
                StatusPollBN_Click(sender, e);
            }
        }

        /// <summary>
        /// Appends to the log from any thread, and to the log file while one is open.
        /// </summary>
        private void AppendTextBox(string value)
        {
            // Dropped text goes neither to the box nor to the log file.
            if (!LoggingOn) return;
            if (SerialLogTB.InvokeRequired)
            {
                // Invoke waits for the UI thread, so the calling thread blocks until the text is
                // added.
                this.Invoke(new Action<string>(AppendTextBox), value);
                return;
            }
            SerialLogTB.AppendText(value);
            if (_logFile != null)
            {
                _logFile.Write(value);
            }
        }

        private void SetTBValue(TextBox tb, string value)
        {
            if (tb.InvokeRequired)
            {
                // Re-enters itself on the UI thread, with the same value.
                this.Invoke(new Action<TextBox, string>(SetTBValue), tb, value);
                return;
            }
            tb.Text = value;
        }

        private void SetCBValue(ComboBox cb, int index)
        {
            if (cb.InvokeRequired)
            {
                this.Invoke(new Action<ComboBox, int>(SetCBValue), cb, index);
                return;
            }
            // An index of -1 or past the last item is ignored, leaving the current selection.
            if ((index >= 0) && (index < cb.Items.Count))
            {
                cb.SelectedIndex = index;
            }
        }

        private void SetUDValue(NumericUpDown ud, decimal value)
        {
            if (ud.InvokeRequired)
            {
                this.Invoke(new Action<NumericUpDown, decimal>(SetUDValue), ud, value);
                return;
            }
            // Values outside the box's range are ignored rather than clamped. Example: 5000 in a
            // box with Maximum 3300 leaves the old value.
            if ((value >= ud.Minimum) && (value <= ud.Maximum))
            {
                ud.Value = value;
            }
        }

        //
        // Value formats: levels in 0.1 mm, temperatures in 0.01 C, voltages in mV
        //
        private string ToMeters(UInt32 value)
        {
            // Offsets come back as the two's complement of a negative value.
            return ((Int32)value / 10000.0).ToString("0.0000");
        }

        private string ToCelcius(UInt32 value)
        {
            // Example: 2345 gives "23.45". The unsigned value has no sign handling, unlike
            // ToMeters.
            return (value / 100.0).ToString("0.00");
        }

        private string ToVolts(UInt32 value)
        {
            // Example: 38500 mV gives "38.500".
            return (value / 1000.0).ToString("0.000");
        }

        private string Timer2String(UInt32 value, int width)
        {
            // Right-aligns the value in the given width for CSV columns. Longer values are not
            // cut, so the row then shifts.
            return value.ToString().PadLeft(width);
        }

        private string ByteArray2HexString(ref byte[] data)
        {
            // Gives dash-separated hex pairs, for example "01-AB-FF".
            return BitConverter.ToString(data);
        }

        /// <summary>
        /// Reads a box's number, in metres when Meters is set (the device takes 0.1 mm). A box that
        /// does not parse is named in the log and false is returned, so nothing is sent.
        /// </summary>
        private bool GetBoxValue(TextBox tb, bool Meters, out Int32 value)
        {
            double d;
            value = 0;
            // Parses with the current culture's number format.
            if (!double.TryParse(tb.Text, out d))
            {
                AppendTextBox(tb.Name + " is not a number (" + tb.Text + "), nothing sent.\n");
                return false;
            }
            // Example: "1.2345" with Meters gives 12345 (0.1 mm units). Math.Round on a double
            // rounds halves to even.
            value = (Int32)Math.Round(Meters ? d * 10000 : d);
            return true;
        }

        /// <summary>
        /// The Serial No box holds digits or a serial such as EP1234/56; its digits are the number.
        /// </summary>
        private bool GetSerialNo(out UInt32 serialNo)
        {
            // Keeps only the digit characters, so "EP1234/56" becomes 123456. Text with no digits
            // leaves an empty string, which fails to parse.
            string digits = new string(Array.FindAll(SerialNumberTB.Text.ToCharArray(), char.IsDigit));
            // More digits than a UInt32 can hold also fail here, and nothing is sent.
            if (!UInt32.TryParse(digits, out serialNo))
            {
                AppendTextBox(SerialNumberTB.Name + " is not a number (" + SerialNumberTB.Text + "), nothing sent.\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the request built in _txMsg: each word low byte first, the order in which
        /// EZMsg.RxBytes rebuilds them.
        /// </summary>
        private void SendMsg()
        {
            // Without an open port nothing is built into the byte array, the echo counters are
            // left alone and the log says so.
            if (!_serialPort.IsOpen)
            {
                AppendTextBox("Serial port not open, nothing sent.\n");
                return;
            }
            UInt16[] buff = _txMsg.Buff();
            byte[] data = new byte[_txMsg.Length() * 2];
            // Length() counts 16-bit words. Example: the word 0x1234 is written as 0x34 then 0x12.
            for (int i = 0; i < _txMsg.Length(); i++)
            {
                data[2 * i] = (byte)(buff[i] & 0xFF);
                data[2 * i + 1] = (byte)(buff[i] >> 8);
            }
            _txMsg.SetLengths();
            AppendTextBox(_txMsg.DebugStr(showRawDataToolStripMenuItem.Checked, showHexDataToolStripMenuItem.Checked));
            // The echo time and count are set before Write, so an echo that arrives during the
            // write is already expected.
            _echoTime = DateTime.Now;
            _echoBlockChars = _echoOn ? data.Length : 0;
            _inProgress = true;
            _serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Builds a request to the Address box's device and sends it; false when the box is not a number.
        /// </summary>
        private bool SendToAddress(Func<UInt32, Boolean> MakeMsg)
        {
            // The Make... method group receives the parsed address. Its return value is not
            // examined.
            Int32 addr;
            if (!GetBoxValue(AddressTB, false, out addr)) return false;
            MakeMsg((UInt32)addr);
            SendMsg();
            return true;
        }

        //
        // Requests to the Address box's device (Status, Calibration, Config and Pulser tabs)
        //
        private void DeviceTypesCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index becomes the device type that later requests are built for.
            _txMsg.CurrentDeviceType = (UInt32)DeviceTypesCB.SelectedIndex;
        }

        private void StatusPollBN_Click(object sender, EventArgs e)
        {
            SendToAddress(_txMsg.MakeStatusPollMsg);
        }

        private void GetMArksBN_Click(object sender, EventArgs e)
        {
            // The set-mark buttons are enabled once a get request is sent, whether or not a reply
            // arrives.
            if (!SendToAddress(_txMsg.MakeGetProbeMarksPoll)) return;
            SetTopMarkBN.Enabled = true;
            SetBottomMarkBN.Enabled = true;
            SetBottomWaterMarkBN.Enabled = true;
        }

        private void SetTopMarkBN_Click(object sender, EventArgs e)
        {
            Int32 addr, mark;
            // The checks short-circuit, so only the first box that fails to parse is logged.
            if (!GetBoxValue(AddressTB, false, out addr) || !GetBoxValue(ProbeTopMarkTB, true, out mark)) return;
            _txMsg.MakeSetTopMarkPoll((UInt32)addr, (UInt32)mark);
            SendMsg();
        }

        private void SetBottomMarkBN_Click(object sender, EventArgs e)
        {
            Int32 addr, mark;
            if (!GetBoxValue(AddressTB, false, out addr) || !GetBoxValue(ProbeBottomMarkTB, true, out mark)) return;
            _txMsg.MakeSetBottomMarkPoll((UInt32)addr, (UInt32)mark);
            SendMsg();
        }

        private void SetBottomWaterMarkBN_Click(object sender, EventArgs e)
        {
            Int32 addr, mark;
            if (!GetBoxValue(AddressTB, false, out addr) || !GetBoxValue(ProbeBottomMarkTB, true, out mark)) return;
            _txMsg.MakeSetBottomMarkWaterPoll((UInt32)addr, (UInt32)mark);
            SendMsg();
        }

        public void DoVersionPoll()
        {
            SendToAddress(_txMsg.MakePollVersionMsg);
        }

        private void VersionPollBN_Click(object sender, EventArgs e)
        {
            DoVersionPoll();
        }

        private void GetConfigBN_Click(object sender, EventArgs e)
        {
            if (!SendToAddress(_txMsg.MakeGetConfigMsg)) return;
            SetConfigBN.Enabled = true;
        }

        private void SetConfigBN_Click(object sender, EventArgs e)
        {
            Int32 addr, length, capacity, productOffset, waterOffset;
            if (!GetBoxValue(AddressTB, false, out addr) || !GetBoxValue(ProbeLengthTB, true, out length)
                || !GetBoxValue(TankCapacityTB, false, out capacity) || !GetBoxValue(ProductOffsetTB, true, out productOffset)
                || !GetBoxValue(WaterOffsetTB, true, out waterOffset)) return;
            // The combo indexes are sent as the units, tank type and production state codes. The
            // offsets are passed signed.
            _txMsg.MakeSetConfigPoll((UInt32)addr, (UInt32)UnitsCB.SelectedIndex, (UInt32)TankTypeCB.SelectedIndex, (UInt32)length,
                (UInt32)capacity, productOffset, waterOffset, ProductionStateCB.SelectedIndex);
            SendMsg();
        }

        private void DACRefPollBN_Click(object sender, EventArgs e)
        {
            // Enables the set button and the auto adjust button once the DAC has been requested.
            if (!SendToAddress(_txMsg.MakeGetDACRefMsg)) return;
            SetDACRefBN.Enabled = true;
            AutoTuneDnBN.Enabled = true;
        }

        private void SetDACRefBN_Click(object sender, EventArgs e)
        {
            // The lambda reads the up-down boxes when it runs, so it sends their current values.
            // SendAutoDACStep relies on this after setting RefDACUpDown.
            SendToAddress(addr => _txMsg.MakeSetDACRefMsg(addr, (UInt32)RefDACUpDown.Value, (UInt32)DACSlopeUpDn.Value, (UInt32)PeriodUpDown.Value,
                (UInt32)DutyUpDown.Value, (UInt32)ChargeMSUpDown.Value, (UInt32)WidthUsUpDown.Value));
        }

        //
        // Initialize tab: the bench workflow, sent to address 0 or to the Serial No
        //
        private void DeviceTypeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            _txMsg.CurrentDeviceType = (UInt32)DeviceTypeCB.SelectedIndex;
            // Clearing the items resets the subtype selection, which
            // DeviceSubTypeCB_SelectedIndexChanged handles through its guard for -1.
            DeviceSubTypeCB.Items.Clear();
            if (DeviceTypeCB.SelectedIndex == (int)EZMsg.EDeviceType.PROBE_DEVICE_TYPE)
            {
                // The item order must match the rows of ProbeModels, since the selected index
                // chooses the row.
                DeviceSubTypeCB.Items.AddRange(new object[] { "25\" probe", "22\" probe", "18\" probe" });
            }
        }

        private void DeviceSubTypeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = DeviceSubTypeCB.SelectedIndex;
            if (i < 0) return;
            // Example: "25\" probe" is row 0 and fills 2.5400, 2.5000 and 0.3000.
            ProbeLengthTB2.Text = ToMeters(ProbeModels[i, 0]);
            ProbeTopMarkTB2.Text = ToMeters(ProbeModels[i, 1]);
            ProbeBottomMarkTB2.Text = ToMeters(ProbeModels[i, 2]);
        }

        private void EnableInitButtons()
        {
            SetTopMarkBN2.Enabled = true;
            SetBottomWaterMarkBN2.Enabled = true;
            AutoTuneDnBN2.Enabled = true;
            AutoTuneDnBN3.Enabled = true;
        }

        private void InitStatusPollBN_Click(object sender, EventArgs e)
        {
            // Address 0 is used by the bench workflow before a serial number is known. It is sent
            // for whatever device type is current.
            _txMsg.MakePollVersionMsg(0);
            SendMsg();
            EnableInitButtons();
        }

        private void GetVersionWithAddrPoll(EZMsg.EDeviceType DeviceType)
        {
            UInt32 serialNo;
            if (!GetSerialNo(out serialNo)) return;
            // The device type is set before building, so the request is made for the type this
            // button names.
            _txMsg.CurrentDeviceType = (UInt32)DeviceType;
            _txMsg.MakePollVersionMsg(serialNo);
            SendMsg();
            EnableInitButtons();
        }

        private void GetVersionWithAddrPollBN_Click(object sender, EventArgs e)
        {
            GetVersionWithAddrPoll(EZMsg.EDeviceType.PROBE_DEVICE_TYPE);
        }

        private void GetVersionSensorWithAddrPollBN_Click(object sender, EventArgs e)
        {
            GetVersionWithAddrPoll(EZMsg.EDeviceType.SENSOR_DEVICE_TYPE);
        }

        private void InitDeviceBN_Click(object sender, EventArgs e)
        {
            UInt32 serialNo;
            if (!GetSerialNo(out serialNo)) return;
            // Only the sensor index builds a sensor init. Every other selection, including none,
            // builds a probe init from the length, tank and pulser boxes.
            if (DeviceTypeCB.SelectedIndex == (int)EZMsg.EDeviceType.SENSOR_DEVICE_TYPE)
            {
                _txMsg.MakeInitSensorPoll(serialNo);
            }
            else
            {
                Int32 length, capacity, productOffset, waterOffset;
                if (!GetBoxValue(ProbeLengthTB2, true, out length) || !GetBoxValue(TankCapacityTB, false, out capacity)
                    || !GetBoxValue(ProductOffsetTB, true, out productOffset) || !GetBoxValue(WaterOffsetTB, true, out waterOffset)) return;
                // The pulser and DAC settings come from the Pulser tab boxes.
                _txMsg.MakeInitProbePoll(serialNo, (UInt32)UnitsCB.SelectedIndex, (UInt32)TankTypeCB.SelectedIndex, (UInt32)length,
                    (UInt32)capacity, productOffset, waterOffset, ProductionStateCB.SelectedIndex,
                    (UInt32)PeriodUpDown.Value, (UInt32)DutyUpDown.Value, (UInt32)ChargeMSUpDown.Value, (UInt32)RefDACUpDown.Value,
                    (UInt32)DACSlopeUpDn.Value, (UInt32)WidthUsUpDown.Value, 0);
            }
            SendMsg();
            EnableInitButtons();
        }

        private void SetTopMarkBN2_Click(object sender, EventArgs e)
        {
            Int32 mark;
            if (!GetBoxValue(ProbeTopMarkTB2, true, out mark)) return;
            // Marks set from this tab go to address 0.
            _txMsg.MakeSetTopMarkPoll(0, (UInt32)mark);
            SendMsg();
        }

        private void SetBottomWaterMarkBN2_Click(object sender, EventArgs e)
        {
            Int32 mark;
            if (!GetBoxValue(ProbeBottomMarkTB2, true, out mark)) return;
            _txMsg.MakeSetBottomMarkWaterPoll(0, (UInt32)mark);
            SendMsg();
        }

        private void ValidateBN_Click(object sender, EventArgs e)
        {
            // The flag is set before sending, so the reply that completes the request is the one
            // validated.
            ValidateProbe = true;
            _txMsg.MakeValidationPollMsg(0);
            SendMsg();
        }

        //
        // Auto adjust DAC: steps the DAC down, polling each step, and settles in the middle of the
        // run of good steps.
        //
        private void DACRangesCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            DACCalibType = (TDACCalibType)DACRangesCB.SelectedIndex;
        }

        /// <summary>
        /// Each run starts at the DAC currently in RefDACUpDown. It first sends a set request
        /// there, then lets each timer tick send a poll or decide the next step.
        /// </summary>
        private void AutoTuneDnBN_Click(object sender, EventArgs e)
        {
            _goodDACHigh = 0;
            _goodDACLow = 0;
            AutoDACRefEnd = false;
            AutoDACRef = true;
            // Forces a header before the first CSV row of the run.
            LinesInBlock = 20;
            AutoTuneDnBN.Enabled = false;
            AutoTuneDnBN2.Enabled = false;
            AutoTuneDnBN3.Enabled = false;
            SendAutoDACStep(RefDACUpDown.Value);
            RepeatTimer.Start();
        }

        private void AutoTuneDnBN2_Click(object sender, EventArgs e)
        {
            // Setting SelectedIndex raises DACRangesCB_SelectedIndexChanged, so DACCalibType is
            // updated before the run starts.
            DACRangesCB.SelectedIndex = (int)TDACCalibType.FULL_RANGE_DAC_CALIBTYPE;
            AutoTuneDnBN_Click(sender, e);
        }

        private void AutoTuneDnBN3_Click(object sender, EventArgs e)
        {
            // Presets the water full range the same way before the run starts.
            DACRangesCB.SelectedIndex = (int)TDACCalibType.WATER_FULL_RANGE_DAC_CALIBTYPE;
            AutoTuneDnBN_Click(sender, e);
        }

        private void SendAutoDACStep(decimal DAC)
        {
            // Zeroed before the set request goes out, so its reply is seen with count 0 and
            // labelled start.
            AutoDACPollCount = 0;
            GoodDACPollCount = 0;
            // Called only with values of at least Minimum: a checked next step or the midpoint of
            // two earlier good values.
            RefDACUpDown.Value = DAC;
            SetDACRefBN_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// One RepeatTimer tick of the run: a DAC poll, or, once the step's polls are in, the next step.
        /// </summary>
        private void AutoDACStep()
        {
            // Normal steps take three polls, of which the first is not judged. The final settle
            // step takes a single poll.
            UInt32 polls = AutoDACRefEnd ? 1 : DACPollsPerStep;
            // Trace for a normal step: ticks 1 to 3 each send a poll, and tick 4 judges the step.
            // This assumes each reply arrived before the next tick.
            if (AutoDACPollCount < polls)
            {
                Int32 addr;
                // If the address box does not parse, nothing is sent and the count stays, so the
                // next tick tries again.
                if (!GetBoxValue(AddressTB, false, out addr)) return;
                AutoDACPollCount++;
                _txMsg.MakeDACRefPollMsg((UInt32)addr);
                SendMsg();
                return;
            }
            decimal dac = RefDACUpDown.Value;
            if (AutoDACRefEnd)
            {
                // The settle step only applies the midpoint and polls it once. Its reply is not
                // judged.
                StopAuto();
                AppendTextBox("Auto adjust DAC done, DAC = " + dac.ToString() + " mV\n");
                return;
            }
            // Every judged poll (all but the first) must have been good.
            bool good = (GoodDACPollCount == polls - 1);
            if (good)
            {
                // Only the first good DAC of the run is kept as High. Each later good one moves
                // Low down.
                if (_goodDACHigh == 0) _goodDACHigh = dac;
                _goodDACLow = dac;
            }
            decimal next = dac - RefDACUpDown.Increment;
            // Stepping goes on while steps are good, or until the first good one is found, and
            // stops at the box's Minimum. Example with Increment 10 from 1000: 1000 and 990 bad,
            // 980..940 good, then 930 bad gives High 980 and Low 940.
            if ((good || (_goodDACHigh == 0)) && (next >= RefDACUpDown.Minimum))
            {
                SendAutoDACStep(next);
            }
            else if (_goodDACHigh == 0)
            {
                // Reached when Minimum comes before any good step.
                StopAuto();
                AppendTextBox("Auto adjust DAC failed, no step was good\n");
            }
            else
            {
                AutoDACRefEnd = true;
                // The first bad step after a good run settles at the midpoint, truncated. Example:
                // High 985 and Low 940 give 962.5, which becomes 962.
                SendAutoDACStep(decimal.Truncate((_goodDACHigh + _goodDACLow) / 2));
            }
        }

        private void StopAuto()
        {
            // Called from the receive thread too, so it re-runs on the UI thread, where the timer
            // and buttons belong.
            if (InvokeRequired)
            {
                this.Invoke(new Action(StopAuto));
                return;
            }
            AutoDACRef = false;
            AutoDACRefEnd = false;
            RepeatTimer.Stop();
            // All three auto buttons are enabled again whether the run ended, failed or was
            // aborted.
            AutoTuneDnBN.Enabled = true;
            AutoTuneDnBN2.Enabled = true;
            AutoTuneDnBN3.Enabled = true;
        }

        //
        // Boot loader commands, used by the firmware upgrade; a boot loader answers at address 0
        //
        public void DoBTStatusPoll()
        {
            // Boot loader requests all go to address 0 and are sent at once, so each must wait for
            // the port to be open like every other request.
            _txMsg.MakePollBTVersionMsg(0);
            SendMsg();
        }

        public void DoBTGotoBoot()
        {
            _txMsg.MakeGotoBootMsg(0);
            SendMsg();
        }

        public void DoBTGotoApp()
        {
            _txMsg.MakeGotoAppMsg(0);
            SendMsg();
        }

        public void DoBTWritePage(UInt32 PageNumber, ref byte[] PageBuff)
        {
            // The page buffer is passed on to the message builder by reference.
            _txMsg.MakeWriteFlashMsg(0, PageNumber, ref PageBuff);
            SendMsg();
        }

        public void DoBTReadPage(UInt32 PageNumber)
        {
            _txMsg.MakeReadFlashMsg(0, PageNumber);
            SendMsg();
        }

        public void DoBTSetCRC(UInt32 PageNumber, UInt32 CRC)
        {
            // Sends the page number and CRC in one request to address 0.
            _txMsg.MakeSetCRCMsg(0, PageNumber, CRC);
            SendMsg();
        }
    }
}
