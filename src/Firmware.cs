/*
 * Loads an Intel HEX file into an in-memory flash image, reads a config header from a fixed offset
 * in that image, and then drives a device download through a state machine built on two WinForms
 * timers. LoadFileBN_Click calls LoadHexFile and moves to READY only when the header signatures
 * match and the code range fits. DownLoadDB_Click sends a status poll and starts PollTimer; each
 * reply then runs GoodSerialPortResponse, which reads the parent's _rxMsg and advances the state
 * by sending the next page, CRC or mode-switch request. PollTimer_Tick resends the current request
 * and fails the download after three timeouts, while WaitTimer_Tick handles the fixed delays after
 * boot, CRC and app switches. All steps share _downloadState, DownloadPageNumber, _pollTrys and
 * the parsed image fields, and every state change goes through SetStatus.
 */
using System;

namespace EZProtocol
{
    public partial class Firmware : System.Windows.Forms.Form
    {
        // programming flag
        enum EDownloadState
        {
            /// <summary>
            /// UNKNOWN_DL_STATE and LAST_DL_STATE have no case in SetStatus, so they would display
            /// the default "UNKNOWN" text.
            /// </summary>
            UNKNOWN_DL_STATE,
            IDLE_DL_STATE,
            READY_DL_STATE,
            GET_VERSION_DL_STATE,
            SWITCH_TO_BOOT_DL_STATE,
            WAIT_TO_BOOT_DL_STATE,
            PROGRAMMING_DL_STATE,
            VERIFYING_DL_STATE,
            WRITE_CRC_DL_STATE,
            WAIT_WRITE_CRC_DL_STATE,
            SWITCH_TO_APP_DL_STATE,
            WAIT_TO_APP_DL_STATE,
            COMPLETED_DL_STATE,
            FAILED_DL_STATE,
            DIAGNOSTIC_DL_STATE,
            WAIT_DIAGNOSTIC_DL_STATE,
            GET_STATUS_DL_STATE,
            LAST_DL_STATE
        }
        /// <summary>
        /// Path of the file last chosen in the open dialog.
        /// </summary>
        string HexFileName;
        /// <summary>
        /// Written only by SetStatus, which also updates the status box and the log when it
        /// changes.
        /// </summary>
        private EDownloadState _downloadState = EDownloadState.IDLE_DL_STATE;
        /// <summary>
        /// Set only by the MainForm constructor; every device request and every read of the last
        /// received message goes through it.
        /// </summary>
        private MainForm _parent;
        /// <summary>
        /// Counts PollTimer timeouts since the last good reply; GoodSerialPortResponse resets it
        /// and PollTimer_Tick fails the download when it reaches 3.
        /// </summary>
        private int _pollTrys;
        /// <summary>
        /// Page now being written or read; its bytes start at DownloadPageNumber * PageSize in
        /// BinImage.
        /// </summary>
        private UInt32 DownloadPageNumber;
        /// <summary>
        /// 131072 bytes: the size of BinImage and the exclusive upper bound for any data byte that
        /// is kept.
        /// </summary>
        private const UInt32 MAX_IMAGE_SIZE = (8*16384);    // each seg = 16k
        /// <summary>
        /// Data bytes at addresses below 16384 are dropped by LoadHexFile, and a file whose lowest
        /// record address is below it is rejected by LoadFileBN_Click.
        /// </summary>
        private const UInt32 IMAGE_START = (1*16384);       // bing image can loaded into 2nd 16k, so we can hold up to 128k or KL25
        /// <summary>
        /// 0x1FD00 is 130304; the 28-byte header read here ends at 130332, inside BinImage.
        /// </summary>
        private const UInt32 BIN_CONFIG_ADDR = 0x1FD00;     // where the config info is located in BIN
        /// <summary>
        /// LoadHexFile succeeds only when the first header word equals this and the last equals
        /// EndSignature.
        /// </summary>
        private const UInt32 StartSignature = 0x12345678;
        private const UInt32 EndSignature = 0x87654321;
        // Data in file
        public UInt32 BinLen, BinCodeLen, BinCodeStart = UInt32.MaxValue, 
               FirstPage, LastPage, PageSize, AppVersion, FlashDeviceType,
		       StartSig, EndSig, Segment, FirstAddr, LastAddr;
        /// <summary>
        /// Indexed by absolute flash address, so the bytes below IMAGE_START are never written and
        /// keep the fill value.
        /// </summary>
        public byte[] BinImage = new byte[MAX_IMAGE_SIZE];

        /// <summary>
        /// Milliseconds to wait for a reply before PollTimer_Tick resends the request.
        /// </summary>
        private const int PollWaitTimeout = 1500;
        /// <summary>
        /// Delay used with StartWait before WaitTimer_Tick checks the device after a boot, CRC or
        /// app switch.
        /// </summary>
        private const int WaitBootTimeout = 1000;

        /// <summary>
        /// Constructor used for loading new version via the serial port
        /// </summary>
        /// <param name="Parent"></param>
        public Firmware(MainForm Parent)
        {
            // The parent must be stored before any handler can run, since every download step
            // calls through it.
            _parent = Parent;
            InitializeComponent();
        }
        /// <summary>
        /// Constructor used for loading new version via the serial port
        /// </summary>
        public Firmware()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Lets the user pick a file, parses it, prints the header values to the log and enables
        /// Download only when the code range is acceptable.
        /// </summary>
        private void LoadFileBN_Click(object sender, EventArgs e)
        {
            OpenHexFileDlg.InitialDirectory = "c:\\Work200\\EZProbe\\EZProbe";
            OpenHexFileDlg.Filter = "HEX files (*.hex)|*.hex|All files (*.*)|*.*";
            OpenHexFileDlg.FilterIndex = 1;
            OpenHexFileDlg.RestoreDirectory = true;
            // Disables Download until a good file loads; if the state is already IDLE, SetStatus
            // returns early and changes nothing.
            SetStatus(EDownloadState.IDLE_DL_STATE);

            // Cancelling the dialog leaves the state and the previously loaded image as they are.
            if (OpenHexFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                HexFileName = OpenHexFileDlg.FileName;
                FileNameTB.Text = HexFileName;
                if (LoadHexFile(HexFileName))
                {
                    // Code bytes after the reserved first 16k; for example BinCodeLen 0x8000 gives
                    // 32768 - 16384 = 16384.
                    UInt32 Size = BinCodeLen - IMAGE_START;
                    AppendTextBox("HEX file:\t" + HexFileName + " loaded - Len " + Size.ToString() + "\n");
                    AppendTextBox("Device type:\t" + FlashDeviceType.ToString() + "\n");
                    AppendTextBox("Page size:\t" + PageSize.ToString() + "\n");
                    // With Size 16384 and PageSize 1024 this prints 16.
                    AppendTextBox("Page count:\t" + (Size / PageSize).ToString() + "\n");
                    AppendTextBox("First page:\t" + FirstPage.ToString() + "\n");
                    // Same value later sent as the page number of the CRC write.
                    AppendTextBox("Last page:\t" + (BinCodeLen / PageSize).ToString() + "\n");
                    AppendTextBox("App version:\t" + EZMsg.UInt32ToVersion(AppVersion) + "\n");
                    AppendTextBox("Code start:\t" + BinCodeStart.ToString() + "\n");
                    AppendTextBox("Code end:\t" + BinCodeLen.ToString() + "\n");
                    // CRC over the bytes from FirstPage * PageSize up to BinCodeLen, shown as four
                    // hex digits.
                    AppendTextBox("Code CRC:\t" + GetCodeCRC().ToString("X4") + "\n");
                    
                    // BinCodeStart keeps the lowest record address even when that record's bytes
                    // were dropped, so data placed below IMAGE_START fails this check.
                    if ((BinCodeStart >= IMAGE_START) && (BinCodeLen < MAX_IMAGE_SIZE))
                    {
                        AppendTextBox("HEX file good, ready to go!!\n");
                        SetStatus(EDownloadState.READY_DL_STATE);
                    }
                    else
                    {
                        AppendTextBox("HEX file code size or position errer!!\n");
                        SetStatus(EDownloadState.IDLE_DL_STATE);
                    }
                }
                else
                {
                    AppendTextBox("HEX file load failed!!\n");
                    SetStatus(EDownloadState.IDLE_DL_STATE);
                }
            }
        }

        /// <summary>
        /// Changes the download state on the UI thread, updates the status box and log, and, when
        /// called again with PROGRAMMING or VERIFYING, refreshes the progress bar.
        /// </summary>
        private void SetStatus(EDownloadState NewState)
        {
            // A repeated state is ignored, except the two page-transfer states, whose repeats
            // drive the progress bar.
            if ((NewState == _downloadState) 
                && (NewState != EDownloadState.PROGRAMMING_DL_STATE)
                && (NewState != EDownloadState.VERIFYING_DL_STATE))
            {
                return;
            }
            if (this.IsDisposed) return;
            // Invoke runs this same method on the UI thread with the same argument and waits for
            // it to finish.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<EDownloadState>(SetStatus), NewState);
                return;
            }
            if (DownloadStatusTB.IsDisposed) return;
            // Download is disabled on every call that gets this far; only the READY case turns it
            // back on.
            DownLoadDB.Enabled = false;
            // Only PROGRAMMING or VERIFYING can reach the else branch, because any other repeated
            // state returned above.
            if (NewState != _downloadState)
            {
                _downloadState = NewState;
                switch (_downloadState)
                {
                    case EDownloadState.IDLE_DL_STATE:
                        DownloadStatusTB.Text = "Idle";
                        break;
                    case EDownloadState.READY_DL_STATE:
                        DownloadStatusTB.Text = "Ready to start download";
                        DownLoadDB.Enabled = true;
                        break;
                    case EDownloadState.GET_VERSION_DL_STATE:
                        DownloadStatusTB.Text = "Getting version...";
                        break;
                    case EDownloadState.SWITCH_TO_BOOT_DL_STATE:
                        DownloadStatusTB.Text = "Switching to boot...";
                        break;
                    case EDownloadState.WAIT_TO_BOOT_DL_STATE:
                        DownloadStatusTB.Text = "Waiting switch to boot...";
                        break;
                    case EDownloadState.PROGRAMMING_DL_STATE:
                        DownloadStatusTB.Text = "Programming flash...";
                        break;
                    case EDownloadState.VERIFYING_DL_STATE:
                        DownloadStatusTB.Text = "Verifying flash...";
                        break;
                    case EDownloadState.WRITE_CRC_DL_STATE:
                        DownloadStatusTB.Text = "Updating the CRC....";
                        break;
                    case EDownloadState.WAIT_WRITE_CRC_DL_STATE:
                        DownloadStatusTB.Text = "Waiting CRC update....";
                        break;
                    case EDownloadState.SWITCH_TO_APP_DL_STATE:
                        DownloadStatusTB.Text = "Switching to app...";
                        break;
                    case EDownloadState.WAIT_TO_APP_DL_STATE:
                        DownloadStatusTB.Text = "Waiting switch to app...";
                        break;
                    case EDownloadState.COMPLETED_DL_STATE:
                        DownloadStatusTB.Text = "Download completed";
                        break;
                    case EDownloadState.FAILED_DL_STATE:
                        DownloadStatusTB.Text = "Download FAILED!!";
                        break;
                    case EDownloadState.DIAGNOSTIC_DL_STATE:
                        DownloadStatusTB.Text = "Diagnostic msg";
                        break;
                    case EDownloadState.WAIT_DIAGNOSTIC_DL_STATE:
                        DownloadStatusTB.Text = "Wait diagnostic";
                        break;
                    case EDownloadState.GET_STATUS_DL_STATE:
                        DownloadStatusTB.Text = "Get status";
                        break;
                    default:
                        DownloadStatusTB.Text = "UNKNOWN DL state!!!";
                        break;
                }
                AppendTextBox("Download state -> " + DownloadStatusTB.Text + "\n");
            }
            else
            {
                // No update while on the first page; for example FirstPage 16, PageSize 1024,
                // BinCodeLen 40000 and page 20 give Minimum 16384, Maximum 40000 and Value
                // min(20480, 40000) = 20480.
                if (DownloadPageNumber > FirstPage)
                {
                    DownloadPB.Minimum = (int)(FirstPage * PageSize);
                    DownloadPB.Maximum = (int)BinCodeLen;
                    DownloadPB.Value = (int)Math.Min(DownloadPageNumber * PageSize, BinCodeLen);
                }
            }
        }
        /// <summary>
        /// Accepts ASCII hex digits in either case.
        /// </summary>
        bool IsHex(char a)
        {
            if ((a >= '0') && (a <= '9'))
                return true;
            if ((a >= 'A') && (a <= 'F'))
                return true;
            return ((a >= 'a') && (a <= 'f'));
        }

        /// <summary>
        /// Expects a character IsHex accepts; the only caller checks both characters first.
        /// </summary>
        byte Hex2Bin(char a)
        {
            byte b;
            if ((a >= '0') && (a <= '9'))
                b = (byte)(a - '0');
            else if ((a >= 'A') && (a <= 'F'))
                b = (byte)(a - 'A' + 10);
            else
                b = (byte)(a - 'a' + 10);
            return b;
        }

        /// <summary>
        /// Parses the first two characters of the string as one byte, for example "3F..." gives
        /// 0x3F; callers pass Substring(n) to read the pair at offset n. Returns 0 when the string
        /// is shorter than two characters or not hex.
        /// </summary>
        byte HexToByte(string sHex)
        {
            if ((sHex.Length < 2) || (!IsHex(sHex[0])) || (!IsHex(sHex[1])))
                return 0;
            byte hi = Hex2Bin(sHex[0]);
            byte lo = Hex2Bin(sHex[1]);
            return (byte)((hi << 4) + lo);
        }

        /// <summary>
        /// Parses the file into BinImage record by record and then reads the config header; returns
        /// true only when both signatures match, leaving the parsed header fields, FirstAddr and
        /// LastAddr set.
        /// </summary>
        public bool LoadHexFile(string FileName)
        {
            if (FileName == null) return false;
            if (!System.IO.File.Exists(FileName)) return false;
            // Everything is reset first so that nothing from an earlier load survives into this
            // one.
            BinLen = 0;
            BinCodeLen = 0;
            BinCodeStart = UInt32.MaxValue;
            // Every address no record fills reads as 0xFF.
            for (int i = 0; i < BinImage.Length; i++) BinImage[i] = 255;
            FirstPage = 0;
            LastPage = 0;
            PageSize = 0;
            AppVersion = 0;
            FlashDeviceType = 0;
            StartSig = 0;
            EndSig = 0;
            Segment = 0;
            FirstAddr = 0;
            LastAddr = 0;
            using (System.IO.StreamReader sr = System.IO.File.OpenText(FileName))
            {
                string line = string.Empty;
                while ((line = sr.ReadLine()) != null)
                {
                    // A line too short for a record, or for its own byte count, fails the load.
                    if ((line.Length < 11) || (line.Length < (HexToByte(line.Substring(1)) + 5) * 2 + 1))
                    {
                        sr.Close();
                        return false;
                    }
                    // Record layout after the colon: count at offset 1, 16-bit address at 3 and 5,
                    // type at 7, data from 9, then one checksum byte.
                    byte len = HexToByte(line.Substring(1));
                    // The record address is big-endian: high byte first.
                    UInt16 addr = (UInt16)((HexToByte(line.Substring(3)) << 8) + HexToByte(line.Substring(5)));
                    byte type = HexToByte(line.Substring(7));
                    // The byte sum from the count through the checksum must wrap to 0; for len 16
                    // the loop reads offsets 1 to 41, which is 21 bytes (1 count, 2 address, 1
                    // type, 16 data, 1 checksum).
                    byte chksum = 0;
                    for (int i = 1; i < (len + 5) * 2 + 1; i += 2)
                        chksum += HexToByte(line.Substring(i));
                    // The length was already checked above; this adds the colon and checksum
                    // tests.
                    if ((line.Length < 11) || (line[0] != ':') || (chksum != 0))
                    {
                        sr.Close();
                        return false;
                    }
                    switch (type)
                    {
                        case 0x00: // Data record
                            {
                                // Each data byte goes to Segment + addr + i, so extended address
                                // records shift where it lands.
                                for (UInt16 i = 0; i < len; i++)
                                {
                                    UInt32 nAddr = Segment + addr + i; // compute flash address for this byte
                                    // Bytes outside [IMAGE_START, MAX_IMAGE_SIZE) are skipped
                                    // without failing the load.
                                    if ((nAddr >= IMAGE_START) && (nAddr  < MAX_IMAGE_SIZE))
                                    {
                                        BinImage[nAddr] = HexToByte(line.Substring(9 + i * 2));
                                        // BinLen rises in 64-byte steps to just past the highest
                                        // stored byte; a byte at 0x4005 (16389) takes a zero
                                        // BinLen up to 0x4040 (16448).
                                        while (nAddr >= BinLen)
                                        {
                                            BinLen += 0x40;
                                        }
                                    }
                                }

                                // Tracks the lowest record start address, including records whose
                                // bytes were all dropped.
                                if (Segment + addr < BinCodeStart) BinCodeStart = Segment + addr;
                                // BinCodeLen follows BinLen only while BinLen is below the config
                                // address, so header bytes are not counted as code: a record at
                                // 0x1FD00 pushes BinLen to 0x1FD40 and BinCodeLen keeps its
                                // previous value.
                                if (BinLen < BIN_CONFIG_ADDR) BinCodeLen = BinLen;
                            }
                            break;
                        // The end-of-file record is accepted but not acted on; reading continues
                        // until the stream ends.
                        case 0x01: // End Of File record
                            {
                            }
                            break;
                        case 0x02: // Extended Segment Address Record
                            {
                                // Type 02 value times 16; for example 0x1000 gives a base of
                                // 0x10000.
                                Segment = (UInt32)((HexToByte(line.Substring(9)) * 256 + HexToByte(line.Substring(11))) * 16);
                            }
                            break;
                        case 0x03: // Start Segment Address Record
                            {
                                // we do not process
                                HexToByte(line.Substring(9));
                                // Values are read and discarded; this record does not change the
                                // image.
                                HexToByte(line.Substring(11));
                                HexToByte(line.Substring(13));
                                HexToByte(line.Substring(15));
                            }
                            break;
                        case 0x04: // Extended Linear Address Record
                            {
                                // Type 04 value becomes the upper 16 address bits; for example
                                // 0x0001 gives a base of 0x10000.
                                Segment = (UInt32)((HexToByte(line.Substring(9)) * 256 + HexToByte(line.Substring(11))) * 65536);
                            }
                            break;
                        case 0x05: // Start Linear Address Record
                            {
                                // we do not process
                                HexToByte(line.Substring(9));
                                HexToByte(line.Substring(11));
                                HexToByte(line.Substring(13));
                                HexToByte(line.Substring(15));
                            }
                            break;
                        // Any other record type fails the whole load.
                        default:
                            {
                                sr.Close();
                                return false;
                            }
                    }
                }
                // The file is fully read here; next the header is taken from the assembled image.
                sr.Close();
                // BIN header contains binary file signatures
                if (BinLen >= BIN_CONFIG_ADDR + 28)
                {
                    // Seven little-endian 32-bit words in this order: start signature, device
                    // type, first page, last page, page size, app version, end signature; they are
                    // read only when BinLen covers all 28 bytes.
                    UInt32 i = BIN_CONFIG_ADDR;
                    // Least significant byte first: bytes 01 02 03 04 give 0x04030201.
                    StartSig = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    FlashDeviceType = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    FirstPage = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    LastPage = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    PageSize = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    AppVersion = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                    i += 4;
                    EndSig = (UInt32)(BinImage[i] + BinImage[i + 1] * 256 + BinImage[i + 2] * 256 * 256 + BinImage[i + 3] * 256 * 256 * 256);
                }
                // validate the BIN header
                if ((StartSig == StartSignature) && (EndSig == EndSignature))
                {
                    // Converts the page range to byte addresses; for example FirstPage 16 with
                    // PageSize 1024 gives 16384.
                    FirstAddr = (FirstPage * PageSize);
                    LastAddr = (LastPage * PageSize);
                    return true;
                }
            }
            // Reached when the header is missing or its signatures do not match; the header fields
            // are cleared, but BinImage, BinLen, BinCodeLen and BinCodeStart keep their parsed
            // values.
            FirstPage = 0;
            LastPage = 0;
            PageSize = 0;
            AppVersion = 0;
            FlashDeviceType = 0;
            StartSig = 0;
            EndSig = 0;
            Segment = 0;

            return false;
        }

        /// <summary>
        /// Appends text to the log from any thread and scrolls to the end.
        /// </summary>
        public void AppendTextBox(string value)
        {
            if (this.IsDisposed) return;
            // The check is on the log box, but the call is marshalled through the form, whose UI
            // thread owns both.
            if (LoadLogTB.InvokeRequired)
            {
                this.Invoke(new Action<string>(AppendTextBox), value);
                return;
            }
            if (LoadLogTB.IsDisposed) return;
            // Limit the size of displayed text to 64k
            if (LoadLogTB.Text.Length >= 64 * 1024)
            {
                // Once the log holds 65536 characters or more, it is cleared completely before the
                // new text goes in.
                LoadLogTB.Text = "";
            }
            LoadLogTB.AppendText(value);
            // Moving the caret to the end makes ScrollToCaret show the newest line.
            LoadLogTB.SelectionStart = LoadLogTB.Text.Length;
            LoadLogTB.SelectionLength = 0;
            LoadLogTB.ScrollToCaret();
        }

        /// <summary>
        /// Starts a download only from READY: it polls device status, and the reply, handled by
        /// GoodSerialPortResponse in GET_VERSION, decides between page writes and a go-to-boot
        /// request.
        /// </summary>
        private void DownLoadDB_Click(object sender, EventArgs e)
        {
            if (_downloadState == EDownloadState.READY_DL_STATE)
            {
                SetStatus(EDownloadState.GET_VERSION_DL_STATE);
                _parent.DoBTStatusPoll();
                StartPollTimer(PollWaitTimeout);
            }
        }
        /// <summary>
        /// Restarting the timer this way makes the full Delay count from now; the retry logic
        /// depends on that for each new request.
        /// </summary>
        private void StartPollTimer(int Delay)
        {
            if (this.IsDisposed) return;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int>(StartPollTimer), Delay);
                return;
            }
            PollTimer.Enabled = false;
            PollTimer.Interval = Delay;
            PollTimer.Enabled = true;
            PollTimer.Start();
        }
        /// <summary>
        /// Has no thread check and is called only from the timer tick handlers, which run on the UI
        /// thread.
        /// </summary>
        private void StopPollTimer()
        {
            PollTimer.Enabled = false;
            PollTimer.Stop();
        }
        private void StopWaitTimer()
        {
            WaitTimer.Enabled = false;
            WaitTimer.Stop();
        }

        /// <summary>
        /// Sends the page at PageNumber * PageSize taken from BinImage, for example page 17 with
        /// PageSize 1024 covers bytes 17408 to 18431. It then arms the poll timer, so a missing
        /// reply resends this same page.
        /// </summary>
        private void WriteFlashPage(UInt32 PageNumber)
        {
            byte[] dPage = new byte[PageSize];
            for (int i = 0; i < PageSize; i++)
                dPage[i] = BinImage[PageNumber * PageSize + i];
            _parent.DoBTWritePage(PageNumber, ref dPage);
            SetStatus(EDownloadState.PROGRAMMING_DL_STATE);
            StartPollTimer(PollWaitTimeout);
        }
        /// <summary>
        /// Requests one page back from the device; the reply is compared against BinImage in
        /// GoodSerialPortResponse.
        /// </summary>
        private void ReadFlashPage(UInt32 PageNumber)
        {
            SetStatus(EDownloadState.VERIFYING_DL_STATE);
            _parent.DoBTReadPage(PageNumber);
            StartPollTimer(PollWaitTimeout);
        }
        /// <summary>
        /// CRC-16 with initial value 0xFFFF and reflected polynomial 0xA001 (the CRC-16/MODBUS
        /// parameters), run over the bytes from FirstPage * PageSize up to BinCodeLen; an empty
        /// range returns 0xFFFF.
        /// </summary>
        private UInt16 GetCodeCRC()
        {
            UInt16 k, CRC = 0xFFFF;
            for (UInt32 j = FirstPage * PageSize; j < BinCodeLen; j++)
            {
                CRC = (ushort)(CRC ^ BinImage[j]); 
                for (k = 0; k < 8; k++)
                {
                    if ((CRC & 0x0001) == 0x0001)
                        CRC = (ushort)((CRC >> 1) ^ 0xA001);
                    else
                        CRC = (ushort)(CRC >> 1);
                }
            }
            return CRC;
        }
        /// <summary>
        /// Sends the code CRC tagged with PageNumber; callers pass BinCodeLen / PageSize, which is
        /// 39 for BinCodeLen 40000 and PageSize 1024.
        /// </summary>
        private void WriteFlashCRC(UInt32 PageNumber)
        {
            SetStatus(EDownloadState.WRITE_CRC_DL_STATE);
            _parent.DoBTSetCRC(PageNumber, GetCodeCRC());
            StartPollTimer(PollWaitTimeout);
        }
        /// <summary>
        /// Sets the waiting state first and then starts WaitTimer, so WaitTimer_Tick sees that
        /// state when the delay ends.
        /// </summary>
        private void StartWait(EDownloadState NewState, int ms)
        {
            if (this.IsDisposed) return;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<EDownloadState, int>(StartWait), NewState, ms);
                return;
            }
            SetStatus(NewState);
            WaitTimer.Enabled = false;
            WaitTimer.Interval = ms;
            WaitTimer.Enabled = true;
            WaitTimer.Start();
        }
        /// <summary>
        /// Handles one reply held in the parent's _rxMsg: it stops the poll timer, clears the retry
        /// count and takes the next step for the current state.
        /// </summary>
        public void GoodSerialPortResponse()
        {
            PollTimer.Stop();
            _pollTrys = 0;
            switch (_downloadState)
            {
                case EDownloadState.GET_VERSION_DL_STATE:
                    // A field equal to 0xFFFFFFFF is not printed.
                    if (_parent._rxMsg.ProtocolVersion != 0xFFFFFFFF)
                        AppendTextBox("Protocol version:\t" + EZMsg.UInt32ToVersion(_parent._rxMsg.ProtocolVersion) + "\n");
                    if (_parent._rxMsg.BTVersion != 0xFFFFFFFF)
                        AppendTextBox("Boot version:\t" + EZMsg.UInt32ToVersion(_parent._rxMsg.BTVersion) + "\n");
                    if (_parent._rxMsg.FWVersion != 0xFFFFFFFF)
                        AppendTextBox("Firmware version:\t" + EZMsg.UInt32ToVersion(_parent._rxMsg.FWVersion) + "\n");
                    if (_parent._rxMsg.DeviceType != 0xFFFFFFFF)
                    {
                        AppendTextBox("Device type:\t" + _parent._rxMsg.DeviceType.ToString() + "\n");
                        AppendTextBox("Flash  type:\t" + FlashDeviceType.ToString() + "\n");
                        // A device type of 0 is accepted with any file; any other value must equal
                        // the file's type, for example device 3 with file type 5 fails.
                        if ((_parent._rxMsg.DeviceType != 0) && (_parent._rxMsg.DeviceType != FlashDeviceType))
                        {
                            AppendTextBox("Incorrect hex file for device type!!\n");
                            SetStatus(EDownloadState.FAILED_DL_STATE);
                            return;
                        }
                    }
                    // A device reporting RUNNING_BOOT goes straight to page writes; any other
                    // status is sent go-to-boot first.
                    if (_parent._rxMsg.DeviceStatus == (UInt32)EZMsg.TDeviceStatus.RUNNING_BOOT_DEVICE_STATUS)
                    {
                        // Logging is turned off during page transfer and turned back on when the
                        // CRC write starts.
                        SetStatus(EDownloadState.PROGRAMMING_DL_STATE);
                        _parent.LoggingOn = false;
                        // Programming starts at the header's first page, not at page 0.
                        DownloadPageNumber = FirstPage;
                        WriteFlashPage(DownloadPageNumber);
                    }
                    else
                    {
                        SetStatus(EDownloadState.SWITCH_TO_BOOT_DL_STATE);
                        _parent.DoBTGotoBoot();
                        StartPollTimer(PollWaitTimeout);
                    }
                    break;
                case EDownloadState.SWITCH_TO_BOOT_DL_STATE:
                    // no response - wait for for boot state
                    StartWait(EDownloadState.WAIT_TO_BOOT_DL_STATE, WaitBootTimeout);   // at boot, give it time to start
                    // StartWait puts the state in WAIT_TO_BOOT, so later replies are ignored until
                    // WaitTimer_Tick runs.
                    break;
                case EDownloadState.PROGRAMMING_DL_STATE:
                    // A reply for another page or with an error restarts the poll timer, whose
                    // timeout resends the page.
                    if ((_parent._rxMsg.BTPageNumber == DownloadPageNumber) &&
                        (_parent._rxMsg.BTErrorCode == EZMsg.TErrorCode.UNDEFINED_ERROR))
                    {
                        AppendTextBox("Page write:\t # " + _parent._rxMsg.BTPageNumber.ToString() + "\n");
                        // Continues while the current page starts below BinCodeLen; with 40000 and
                        // 1024, the reply for page 39 (start 39936) sends page 40, and the reply
                        // for page 40 (start 40960) moves on to the CRC write for page 39.
                        if (DownloadPageNumber * PageSize < BinCodeLen)
                        {
                            DownloadPageNumber++;
                            WriteFlashPage(DownloadPageNumber);
                        }
                        else
                        {
                            _parent.LoggingOn = true;
                            WriteFlashCRC(BinCodeLen / PageSize);
                        }
                    }
                    else
                        StartPollTimer(PollWaitTimeout);
                    break;
                case EDownloadState.VERIFYING_DL_STATE:
                    // A reply is accepted only for the expected page, with no error code and
                    // exactly one page of data.
                    if ((_parent._rxMsg.BTPageNumber == DownloadPageNumber) &&
                        (_parent._rxMsg.BTErrorCode == EZMsg.TErrorCode.UNDEFINED_ERROR) &&
                        (_parent._rxMsg.BTHexPage.Length == PageSize))
                    {
                        AppendTextBox("Page read:\t # " + _parent._rxMsg.BTPageNumber.ToString() + "\n");
                        for (int i = 0; i < PageSize; i++)
                        {
                            // Only the first mismatching byte of a page is logged, and
                            // verification goes on to the next page afterwards.
                            if (_parent._rxMsg.BTHexPage[i] != BinImage[(DownloadPageNumber * PageSize) + i])
                            {
                                AppendTextBox("Verify failed @ " + (DownloadPageNumber * PageSize + i).ToString() +
                                        " expected 0x" + BinImage[(DownloadPageNumber * PageSize) + i].ToString("X2") +
                                        " found 0x" + _parent._rxMsg.BTHexPage[i].ToString("X2") + 
                                        "\n");
                                break;
                            }
                        }
                        if (DownloadPageNumber * PageSize < BinCodeLen)
                        {
                            DownloadPageNumber++;
                            ReadFlashPage(DownloadPageNumber);
                        }
                        else
                        {
                            _parent.LoggingOn = true;
                            WriteFlashCRC(BinCodeLen / PageSize);
                        }
                    }
                    else
                        StartPollTimer(PollWaitTimeout);
                    break;
                case EDownloadState.WRITE_CRC_DL_STATE:
                    // no response - wait for for CRC write
                    StartWait(EDownloadState.WAIT_WRITE_CRC_DL_STATE, WaitBootTimeout);
                    break;
                case EDownloadState.SWITCH_TO_APP_DL_STATE:
                    // no response - wait for for app state
                    StartWait(EDownloadState.WAIT_TO_APP_DL_STATE, WaitBootTimeout);    // reboot delay
                    break;
                case EDownloadState.COMPLETED_DL_STATE:
                    // The version poll reply after the app switch returns to IDLE when it carries
                    // no error.
                    if (_parent._rxMsg.BTErrorCode == EZMsg.TErrorCode.UNDEFINED_ERROR)
                    {
                        SetStatus(EDownloadState.IDLE_DL_STATE);
                    }
                    break;
                case EDownloadState.DIAGNOSTIC_DL_STATE:
                    // no response - wait for a response
                    StartWait(EDownloadState.WAIT_DIAGNOSTIC_DL_STATE, WaitBootTimeout);
                    break;
                case EDownloadState.GET_STATUS_DL_STATE:
                    // The status is shown through the log; the reply returns the form to IDLE.
                    SetStatus(EDownloadState.IDLE_DL_STATE);
                    break;
                // In these states a reply changes nothing; the WAIT states are left only by
                // WaitTimer_Tick.
                case EDownloadState.UNKNOWN_DL_STATE:
                case EDownloadState.WAIT_TO_BOOT_DL_STATE:
                case EDownloadState.WAIT_WRITE_CRC_DL_STATE:
                case EDownloadState.WAIT_TO_APP_DL_STATE:
                case EDownloadState.IDLE_DL_STATE:
                case EDownloadState.READY_DL_STATE:
                case EDownloadState.FAILED_DL_STATE:
                case EDownloadState.WAIT_DIAGNOSTIC_DL_STATE:
                default:
                    break;
            }
        }
        /// <summary>
        /// Each timeout counts a try; the third consecutive one fails the download, and otherwise
        /// the request for the current state is resent, so a silent device fails after about 4.5 s
        /// at 1500 ms per try.
        /// </summary>
        private void PollTimer_Tick(object sender, EventArgs e)
        {
            StopPollTimer();
            _pollTrys++;
            AppendTextBox("Poll timed out!! try " + _pollTrys.ToString() + "\n");
            if (_pollTrys >= 3) // make 3 attempts
            {
                SetStatus(EDownloadState.FAILED_DL_STATE);
            }
            else
            {
                switch (_downloadState)
                {
                    case EDownloadState.GET_VERSION_DL_STATE:
                        _parent.DoBTStatusPoll();
                        StartPollTimer(PollWaitTimeout);
                        break;
                    case EDownloadState.SWITCH_TO_BOOT_DL_STATE:
                        // No newline follows, so the next log entry continues on this line.
                        AppendTextBox("Gotoboot");
                        _parent.DoBTGotoBoot();
                        StartPollTimer(PollWaitTimeout);
                        break;
                    case EDownloadState.PROGRAMMING_DL_STATE:
                        // Resends the same page; WriteFlashPage restarts the timer itself.
                        WriteFlashPage(DownloadPageNumber);
                        break;
                    case EDownloadState.VERIFYING_DL_STATE:
                        ReadFlashPage(DownloadPageNumber);
                        break;
                    case EDownloadState.WRITE_CRC_DL_STATE:
                        AppendTextBox("Writing CRC.");
                        WriteFlashCRC(BinCodeLen / PageSize);
                        break;
                    case EDownloadState.SWITCH_TO_APP_DL_STATE:
                        AppendTextBox("Goto application");
                        _parent.DoBTGotoApp();
                        StartPollTimer(PollWaitTimeout);
                        break;
                    // Repeats the version poll that WAIT_TO_APP started.
                    case EDownloadState.COMPLETED_DL_STATE:
                        _parent.DoVersionPoll();
                        StartPollTimer(PollWaitTimeout);
                        break;
                    case EDownloadState.GET_STATUS_DL_STATE:
                        _parent.DoBTStatusPoll();
                        StartPollTimer(PollWaitTimeout);
                        break;
                    // Nothing is resent and the timer stays stopped, so no further ticks follow;
                    // DIAGNOSTIC requests are not retried.
                    case EDownloadState.UNKNOWN_DL_STATE:
                    case EDownloadState.IDLE_DL_STATE:
                    case EDownloadState.READY_DL_STATE:
                    case EDownloadState.WAIT_TO_BOOT_DL_STATE:
                    case EDownloadState.WAIT_WRITE_CRC_DL_STATE:
                    case EDownloadState.WAIT_TO_APP_DL_STATE:
                    case EDownloadState.FAILED_DL_STATE:
                    case EDownloadState.DIAGNOSTIC_DL_STATE:
                    case EDownloadState.WAIT_DIAGNOSTIC_DL_STATE:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Diagnostic go-to-boot: a reply leads through WAIT_DIAGNOSTIC to a status poll one second
        /// later, and that poll's reply returns to IDLE.
        /// </summary>
        private void GotoBootBN_Click(object sender, EventArgs e)
        {
            SetStatus(EDownloadState.DIAGNOSTIC_DL_STATE);
            _parent.DoBTGotoBoot();
            StartPollTimer(PollWaitTimeout);
        }

        /// <summary>
        /// Same diagnostic path as Goto Boot, but it sends the go-to-app request.
        /// </summary>
        private void RebootBN_Click(object sender, EventArgs e)
        {
            SetStatus(EDownloadState.DIAGNOSTIC_DL_STATE);
            _parent.DoBTGotoApp();
            StartPollTimer(PollWaitTimeout);
        }

        /// <summary>
        /// A reply returns to IDLE, and timeouts resend the status poll up to the retry limit.
        /// </summary>
        private void GetStatusBN_Click(object sender, EventArgs e)
        {
            SetStatus(EDownloadState.GET_STATUS_DL_STATE);
            _parent.DoBTStatusPoll();
            StartPollTimer(PollWaitTimeout);
        }

        /// <summary>
        /// Both timers are stopped first, so each wait fires once and any poll still pending is
        /// cancelled before the next request is sent.
        /// </summary>
        private void WaitTimer_Tick(object sender, EventArgs e)
        {
            StopPollTimer();
            StopWaitTimer();
            switch (_downloadState)
            {
                case EDownloadState.WAIT_WRITE_CRC_DL_STATE:
                    // Uses the last message received; if it does not confirm the CRC page without
                    // error, the download fails.
                    if ((_parent._rxMsg.BTPageNumber == (BinCodeLen / PageSize)) &&
                        (_parent._rxMsg.BTErrorCode == EZMsg.TErrorCode.UNDEFINED_ERROR))
                    {
                        // Logging is turned back on before the app switch; the reply then starts
                        // the reboot delay.
                        SetStatus(EDownloadState.SWITCH_TO_APP_DL_STATE);
                        _parent.LoggingOn = true;
                        _parent.DoBTGotoApp();
                        StartPollTimer(PollWaitTimeout);
                    }
                    else
                        SetStatus(EDownloadState.FAILED_DL_STATE);
                    break;
                // Acts on the last message received before the delay ended; boot or app running
                // restarts at GET_VERSION, whose reply writes pages only if the device is in boot
                // and otherwise sends go-to-boot again.
                case EDownloadState.WAIT_TO_BOOT_DL_STATE:
                    _parent.LoggingOn = true;
                    if ((_parent._rxMsg.DeviceStatus == (UInt32)EZMsg.TDeviceStatus.RUNNING_BOOT_DEVICE_STATUS) ||
                        (_parent._rxMsg.DeviceStatus == (UInt32)EZMsg.TDeviceStatus.RUNNING_APP_DEVICE_STATUS))
                    {
                        SetStatus(EDownloadState.GET_VERSION_DL_STATE);
                        _parent.DoBTStatusPoll();
                        StartPollTimer(PollWaitTimeout);
                    }
                    else
                    {
                        // Any other status resends go-to-boot with a fresh poll timer.
                        SetStatus(EDownloadState.SWITCH_TO_BOOT_DL_STATE);
                        _parent.DoBTGotoBoot();
                        StartPollTimer(PollWaitTimeout);
                    }
                    break;
                case EDownloadState.WAIT_TO_APP_DL_STATE:
                    _parent.LoggingOn = true;
                    // Without a clean error code the download fails.
                    if (_parent._rxMsg.BTErrorCode == EZMsg.TErrorCode.UNDEFINED_ERROR)
                    {
                        // The version poll reply, handled in COMPLETED, returns the form to IDLE.
                        SetStatus(EDownloadState.COMPLETED_DL_STATE);
                        _parent.DoVersionPoll();
                        StartPollTimer(PollWaitTimeout);
                    }
                    else
                        SetStatus(EDownloadState.FAILED_DL_STATE);
                    break;
                case EDownloadState.WAIT_DIAGNOSTIC_DL_STATE:
                    // Diagnostic requests end with a status poll, so the log shows the device's
                    // state after the command.
                    SetStatus(EDownloadState.GET_STATUS_DL_STATE);
                    _parent.DoBTStatusPoll();
                    StartPollTimer(PollWaitTimeout);
                    break;
                case EDownloadState.UNKNOWN_DL_STATE:
                case EDownloadState.IDLE_DL_STATE:
                case EDownloadState.READY_DL_STATE:
                case EDownloadState.GET_VERSION_DL_STATE:
                case EDownloadState.SWITCH_TO_BOOT_DL_STATE:
                case EDownloadState.PROGRAMMING_DL_STATE:
                case EDownloadState.VERIFYING_DL_STATE:
                case EDownloadState.WRITE_CRC_DL_STATE:
                case EDownloadState.COMPLETED_DL_STATE:
                case EDownloadState.FAILED_DL_STATE:
                case EDownloadState.DIAGNOSTIC_DL_STATE:
                case EDownloadState.GET_STATUS_DL_STATE:
                default:
                    break;
            }
        }
    }
}
