using System.Windows.Forms;

namespace EZProtocol
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout; edits here are overwritten when the form is regenerated.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SerialLogTB = new RichTextBox();
            label2 = new Label();
            ProbeTopMarkTB = new TextBox();
            menuStrip1 = new MenuStrip();
            selectPortToolStripMenuItem = new ToolStripMenuItem();
            commandToolStripMenuItem = new ToolStripMenuItem();
            clearLogToolStripMenuItem = new ToolStripMenuItem();
            logToFIleToolStripMenuItem = new ToolStripMenuItem();
            closeLogFileToolStripMenuItem = new ToolStripMenuItem();
            exitToolStripMenuItem1 = new ToolStripMenuItem();
            firmwareToolStripMenuItem = new ToolStripMenuItem();
            upgradeFirmwareToolStripMenuItem = new ToolStripMenuItem();
            commsToolStripMenuItem = new ToolStripMenuItem();
            showRawDataToolStripMenuItem = new ToolStripMenuItem();
            showHexDataToolStripMenuItem = new ToolStripMenuItem();
            repeatLastPollToolStripMenuItem = new ToolStripMenuItem();
            commsEchoToolStripMenuItem = new ToolStripMenuItem();
            generateCSVToolStripMenuItem = new ToolStripMenuItem();
            RepeatTimer = new System.Windows.Forms.Timer(components);
            label11 = new Label();
            ProbeBottomMarkTB = new TextBox();
            SetTopMarkBN = new Button();
            GetMArksBN = new Button();
            SetBottomMarkBN = new Button();
            probeTabs = new TabControl();
            tabInit = new TabPage();
            WaterLevelLB = new Label();
            WaterLevelTB2 = new TextBox();
            ProductLevelLB = new Label();
            ProductLevelTB2 = new TextBox();
            ProbeTopMarkTB2 = new TextBox();
            TopMarkLB = new Label();
            ProbeBottomMarkTB2 = new TextBox();
            BottomMarkLB = new Label();
            AutoTuneDnBN3 = new Button();
            AutoTuneDnBN2 = new Button();
            SetBottomWaterMarkBN2 = new Button();
            SetTopMarkBN2 = new Button();
            ProbeLengthLB = new Label();
            ProbeLengthTB2 = new TextBox();
            SetConfigBN2 = new Button();
            ValidateBN = new Button();
            GetVersionSensorWithAddrPollBN = new Button();
            GetVersionProbeWithAddrPollBN = new Button();
            DeviceTypeLB = new Label();
            DeviceTypeCB = new ComboBox();
            InitStatusPollBN = new Button();
            SerialNoLB = new Label();
            InitDeviceBN = new Button();
            SerialNumberTB = new TextBox();
            DeviceSubTypeCB = new ComboBox();
            tabStatus = new TabPage();
            label26 = new Label();
            DeviceStatusTB = new TextBox();
            label10 = new Label();
            WaterLevelTB = new TextBox();
            label9 = new Label();
            ProcessorTempTB = new TextBox();
            label8 = new Label();
            ProbeTempTB = new TextBox();
            label7 = new Label();
            ProductLevelTB = new TextBox();
            StatusPollBN = new Button();
            tabCalibration = new TabPage();
            label19 = new Label();
            label18 = new Label();
            WaterTimerTB = new TextBox();
            ProductTimerTB = new TextBox();
            SetBottomWaterMarkBN = new Button();
            tabConfigPage = new TabPage();
            DeviceTypesCB = new ComboBox();
            WaterOffsetTB = new TextBox();
            label29 = new Label();
            ProductOffsetTB = new TextBox();
            label28 = new Label();
            ProductionStateCB = new ComboBox();
            VersionPollBN = new Button();
            label25 = new Label();
            ProtocolVersionTB = new TextBox();
            label24 = new Label();
            FWVersionTB = new TextBox();
            label27 = new Label();
            label6 = new Label();
            label5 = new Label();
            label4 = new Label();
            ProbeLengthTB = new TextBox();
            label3 = new Label();
            TankCapacityTB = new TextBox();
            UnitsCB = new ComboBox();
            TankTypeCB = new ComboBox();
            SetConfigBN = new Button();
            GetConfigBN = new Button();
            label1 = new Label();
            AddressTB = new TextBox();
            tabPWM = new TabPage();
            DACRangesCB = new ComboBox();
            AutoTuneDnBN = new Button();
            label12 = new Label();
            DACSlopeUpDn = new NumericUpDown();
            label30 = new Label();
            PulseVelicityTB = new TextBox();
            label23 = new Label();
            PulserVoltageTB = new TextBox();
            label22 = new Label();
            InputVoltageTB = new TextBox();
            label21 = new Label();
            WaterWidthTB = new TextBox();
            label20 = new Label();
            ProductWidthTB = new TextBox();
            label17 = new Label();
            WidthUsUpDown = new NumericUpDown();
            label16 = new Label();
            DutyUpDown = new NumericUpDown();
            label15 = new Label();
            PeriodUpDown = new NumericUpDown();
            label13 = new Label();
            ChargeMSUpDown = new NumericUpDown();
            SetDACRefBN = new Button();
            DACRefPollBN = new Button();
            label14 = new Label();
            RefDACUpDown = new NumericUpDown();
            menuStrip1.SuspendLayout();
            probeTabs.SuspendLayout();
            tabInit.SuspendLayout();
            tabStatus.SuspendLayout();
            tabCalibration.SuspendLayout();
            tabConfigPage.SuspendLayout();
            tabPWM.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DACSlopeUpDn).BeginInit();
            ((System.ComponentModel.ISupportInitialize)WidthUsUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DutyUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PeriodUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ChargeMSUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)RefDACUpDown).BeginInit();
            SuspendLayout();
            // 
            // SerialLogTB
            // 
            SerialLogTB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            SerialLogTB.Font = new Font("Courier New", 9F);
            SerialLogTB.Location = new Point(8, 22);
            SerialLogTB.Margin = new Padding(2);
            SerialLogTB.Name = "SerialLogTB";
            SerialLogTB.ReadOnly = true;
            SerialLogTB.Size = new Size(911, 728);
            SerialLogTB.TabIndex = 0;
            SerialLogTB.Text = "";
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new Point(30, 18);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new Size(111, 15);
            label2.TabIndex = 13;
            label2.Text = "Probe top mark (m)";
            // 
            // ProbeTopMarkTB
            // 
            ProbeTopMarkTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeTopMarkTB.Location = new Point(151, 17);
            ProbeTopMarkTB.Margin = new Padding(2);
            ProbeTopMarkTB.MaxLength = 6;
            ProbeTopMarkTB.Name = "ProbeTopMarkTB";
            ProbeTopMarkTB.Size = new Size(112, 23);
            ProbeTopMarkTB.TabIndex = 12;
            ProbeTopMarkTB.Text = "0";
            ProbeTopMarkTB.TextAlign = HorizontalAlignment.Right;
            ProbeTopMarkTB.WordWrap = false;
            // 
            // menuStrip1
            // 
            menuStrip1.ImageScalingSize = new Size(24, 24);
            menuStrip1.Items.AddRange(new ToolStripItem[] { selectPortToolStripMenuItem, commandToolStripMenuItem, firmwareToolStripMenuItem, commsToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new Padding(4, 1, 0, 1);
            menuStrip1.Size = new Size(1240, 24);
            menuStrip1.TabIndex = 27;
            menuStrip1.Text = "menuStrip1";
            // 
            // selectPortToolStripMenuItem
            // 
            selectPortToolStripMenuItem.Name = "selectPortToolStripMenuItem";
            selectPortToolStripMenuItem.Size = new Size(75, 22);
            selectPortToolStripMenuItem.Text = "Select port";
            // 
            // commandToolStripMenuItem
            // 
            commandToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { clearLogToolStripMenuItem, logToFIleToolStripMenuItem, closeLogFileToolStripMenuItem, exitToolStripMenuItem1 });
            commandToolStripMenuItem.Name = "commandToolStripMenuItem";
            commandToolStripMenuItem.Size = new Size(39, 22);
            commandToolStripMenuItem.Text = "Log";
            // 
            // clearLogToolStripMenuItem
            // 
            clearLogToolStripMenuItem.Name = "clearLogToolStripMenuItem";
            clearLogToolStripMenuItem.Size = new Size(153, 22);
            clearLogToolStripMenuItem.Text = "Clear screen";
            clearLogToolStripMenuItem.Click += clearLogToolStripMenuItem_Click;
            // 
            // logToFIleToolStripMenuItem
            // 
            logToFIleToolStripMenuItem.Name = "logToFIleToolStripMenuItem";
            logToFIleToolStripMenuItem.Size = new Size(153, 22);
            logToFIleToolStripMenuItem.Text = "Save log to FIle";
            logToFIleToolStripMenuItem.Click += logToFIleToolStripMenuItem_Click;
            // 
            // closeLogFileToolStripMenuItem
            // 
            closeLogFileToolStripMenuItem.Name = "closeLogFileToolStripMenuItem";
            closeLogFileToolStripMenuItem.Size = new Size(153, 22);
            closeLogFileToolStripMenuItem.Text = "Close log file";
            closeLogFileToolStripMenuItem.Click += closeLogFileToolStripMenuItem_Click;
            // 
            // exitToolStripMenuItem1
            // 
            exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            exitToolStripMenuItem1.Size = new Size(153, 22);
            exitToolStripMenuItem1.Text = "Exit";
            exitToolStripMenuItem1.Click += exitToolStripMenuItem1_Click;
            // 
            // firmwareToolStripMenuItem
            // 
            firmwareToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { upgradeFirmwareToolStripMenuItem });
            firmwareToolStripMenuItem.Name = "firmwareToolStripMenuItem";
            firmwareToolStripMenuItem.Size = new Size(68, 22);
            firmwareToolStripMenuItem.Text = "Firmware";
            // 
            // upgradeFirmwareToolStripMenuItem
            // 
            upgradeFirmwareToolStripMenuItem.Name = "upgradeFirmwareToolStripMenuItem";
            upgradeFirmwareToolStripMenuItem.Size = new Size(119, 22);
            upgradeFirmwareToolStripMenuItem.Text = "Upgrade";
            upgradeFirmwareToolStripMenuItem.Click += upgradeFirmwareToolStripMenuItem_Click;
            // 
            // commsToolStripMenuItem
            // 
            commsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { showRawDataToolStripMenuItem, showHexDataToolStripMenuItem, repeatLastPollToolStripMenuItem, commsEchoToolStripMenuItem, generateCSVToolStripMenuItem });
            commsToolStripMenuItem.Name = "commsToolStripMenuItem";
            commsToolStripMenuItem.Size = new Size(61, 22);
            commsToolStripMenuItem.Text = "Comms";
            // 
            // showRawDataToolStripMenuItem
            // 
            showRawDataToolStripMenuItem.Name = "showRawDataToolStripMenuItem";
            showRawDataToolStripMenuItem.Size = new Size(167, 22);
            showRawDataToolStripMenuItem.Text = "Show raw data";
            showRawDataToolStripMenuItem.Click += showRawDataToolStripMenuItem_Click;
            // 
            // showHexDataToolStripMenuItem
            // 
            showHexDataToolStripMenuItem.Name = "showHexDataToolStripMenuItem";
            showHexDataToolStripMenuItem.Size = new Size(167, 22);
            showHexDataToolStripMenuItem.Text = "Show hex data ";
            showHexDataToolStripMenuItem.Click += showHexDataToolStripMenuItem_Click;
            // 
            // repeatLastPollToolStripMenuItem
            // 
            repeatLastPollToolStripMenuItem.Name = "repeatLastPollToolStripMenuItem";
            repeatLastPollToolStripMenuItem.Size = new Size(167, 22);
            repeatLastPollToolStripMenuItem.Text = "Repeat status poll";
            repeatLastPollToolStripMenuItem.Click += repeatLastPollToolStripMenuItem_Click;
            // 
            // commsEchoToolStripMenuItem
            // 
            commsEchoToolStripMenuItem.Checked = true;
            commsEchoToolStripMenuItem.CheckState = CheckState.Checked;
            commsEchoToolStripMenuItem.Name = "commsEchoToolStripMenuItem";
            commsEchoToolStripMenuItem.Size = new Size(167, 22);
            commsEchoToolStripMenuItem.Text = "Comms echo";
            commsEchoToolStripMenuItem.Click += commsEchoToolStripMenuItem_Click;
            // 
            // generateCSVToolStripMenuItem
            // 
            generateCSVToolStripMenuItem.Name = "generateCSVToolStripMenuItem";
            generateCSVToolStripMenuItem.Size = new Size(167, 22);
            generateCSVToolStripMenuItem.Text = "Generate CSV";
            generateCSVToolStripMenuItem.Click += generateCSVToolStripMenuItem_Click;
            // 
            // RepeatTimer
            // 
            RepeatTimer.Interval = 1000;
            RepeatTimer.Tick += RepeatTimer_Tick;
            // 
            // label11
            // 
            label11.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label11.AutoSize = true;
            label11.Location = new Point(11, 49);
            label11.Margin = new Padding(2, 0, 2, 0);
            label11.Name = "label11";
            label11.Size = new Size(133, 15);
            label11.TabIndex = 31;
            label11.Text = "Probe bottom mark (m)";
            // 
            // ProbeBottomMarkTB
            // 
            ProbeBottomMarkTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeBottomMarkTB.Location = new Point(151, 47);
            ProbeBottomMarkTB.Margin = new Padding(2);
            ProbeBottomMarkTB.MaxLength = 6;
            ProbeBottomMarkTB.Name = "ProbeBottomMarkTB";
            ProbeBottomMarkTB.Size = new Size(112, 23);
            ProbeBottomMarkTB.TabIndex = 30;
            ProbeBottomMarkTB.Text = "0";
            ProbeBottomMarkTB.TextAlign = HorizontalAlignment.Right;
            ProbeBottomMarkTB.WordWrap = false;
            // 
            // SetTopMarkBN
            // 
            SetTopMarkBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            SetTopMarkBN.Enabled = false;
            SetTopMarkBN.Location = new Point(102, 520);
            SetTopMarkBN.Margin = new Padding(2);
            SetTopMarkBN.Name = "SetTopMarkBN";
            SetTopMarkBN.Size = new Size(162, 30);
            SetTopMarkBN.TabIndex = 36;
            SetTopMarkBN.Text = "Set Top - product ";
            SetTopMarkBN.UseVisualStyleBackColor = true;
            SetTopMarkBN.Click += SetTopMarkBN_Click;
            // 
            // GetMArksBN
            // 
            GetMArksBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            GetMArksBN.Location = new Point(102, 647);
            GetMArksBN.Margin = new Padding(2);
            GetMArksBN.Name = "GetMArksBN";
            GetMArksBN.Size = new Size(162, 30);
            GetMArksBN.TabIndex = 37;
            GetMArksBN.Text = "Get marks";
            GetMArksBN.UseVisualStyleBackColor = true;
            GetMArksBN.Click += GetMArksBN_Click;
            // 
            // SetBottomMarkBN
            // 
            SetBottomMarkBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            SetBottomMarkBN.Enabled = false;
            SetBottomMarkBN.Location = new Point(102, 565);
            SetBottomMarkBN.Margin = new Padding(2);
            SetBottomMarkBN.Name = "SetBottomMarkBN";
            SetBottomMarkBN.Size = new Size(162, 30);
            SetBottomMarkBN.TabIndex = 38;
            SetBottomMarkBN.Text = "Set Bottom - product";
            SetBottomMarkBN.UseVisualStyleBackColor = true;
            SetBottomMarkBN.Click += SetBottomMarkBN_Click;
            // 
            // probeTabs
            // 
            probeTabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            probeTabs.Controls.Add(tabInit);
            probeTabs.Controls.Add(tabStatus);
            probeTabs.Controls.Add(tabCalibration);
            probeTabs.Controls.Add(tabConfigPage);
            probeTabs.Controls.Add(tabPWM);
            probeTabs.Location = new Point(923, 26);
            probeTabs.Margin = new Padding(2);
            probeTabs.Name = "probeTabs";
            probeTabs.SelectedIndex = 0;
            probeTabs.Size = new Size(316, 724);
            probeTabs.TabIndex = 51;
            // 
            // tabInit
            // 
            tabInit.Controls.Add(WaterLevelLB);
            tabInit.Controls.Add(WaterLevelTB2);
            tabInit.Controls.Add(ProductLevelLB);
            tabInit.Controls.Add(ProductLevelTB2);
            tabInit.Controls.Add(ProbeTopMarkTB2);
            tabInit.Controls.Add(TopMarkLB);
            tabInit.Controls.Add(ProbeBottomMarkTB2);
            tabInit.Controls.Add(BottomMarkLB);
            tabInit.Controls.Add(AutoTuneDnBN3);
            tabInit.Controls.Add(AutoTuneDnBN2);
            tabInit.Controls.Add(SetBottomWaterMarkBN2);
            tabInit.Controls.Add(SetTopMarkBN2);
            tabInit.Controls.Add(ProbeLengthLB);
            tabInit.Controls.Add(ProbeLengthTB2);
            tabInit.Controls.Add(SetConfigBN2);
            tabInit.Controls.Add(ValidateBN);
            tabInit.Controls.Add(GetVersionSensorWithAddrPollBN);
            tabInit.Controls.Add(GetVersionProbeWithAddrPollBN);
            tabInit.Controls.Add(DeviceTypeLB);
            tabInit.Controls.Add(DeviceTypeCB);
            tabInit.Controls.Add(InitStatusPollBN);
            tabInit.Controls.Add(SerialNoLB);
            tabInit.Controls.Add(InitDeviceBN);
            tabInit.Controls.Add(SerialNumberTB);
            tabInit.Controls.Add(DeviceSubTypeCB);
            tabInit.Location = new Point(4, 24);
            tabInit.Margin = new Padding(2);
            tabInit.Name = "tabInit";
            tabInit.Size = new Size(308, 696);
            tabInit.TabIndex = 4;
            tabInit.Text = "Initialize";
            tabInit.UseVisualStyleBackColor = true;
            // 
            // WaterLevelLB
            // 
            WaterLevelLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterLevelLB.AutoSize = true;
            WaterLevelLB.Location = new Point(16, 233);
            WaterLevelLB.Margin = new Padding(2, 0, 2, 0);
            WaterLevelLB.Name = "WaterLevelLB";
            WaterLevelLB.Size = new Size(87, 15);
            WaterLevelLB.TabIndex = 87;
            WaterLevelLB.Text = "Water level (m)";
            // 
            // WaterLevelTB2
            // 
            WaterLevelTB2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterLevelTB2.Location = new Point(152, 230);
            WaterLevelTB2.Margin = new Padding(2);
            WaterLevelTB2.MaxLength = 6;
            WaterLevelTB2.Name = "WaterLevelTB2";
            WaterLevelTB2.ReadOnly = true;
            WaterLevelTB2.Size = new Size(112, 23);
            WaterLevelTB2.TabIndex = 86;
            WaterLevelTB2.Text = "0";
            WaterLevelTB2.TextAlign = HorizontalAlignment.Right;
            WaterLevelTB2.WordWrap = false;
            // 
            // ProductLevelLB
            // 
            ProductLevelLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductLevelLB.AutoSize = true;
            ProductLevelLB.Location = new Point(16, 206);
            ProductLevelLB.Margin = new Padding(2, 0, 2, 0);
            ProductLevelLB.Name = "ProductLevelLB";
            ProductLevelLB.Size = new Size(98, 15);
            ProductLevelLB.TabIndex = 85;
            ProductLevelLB.Text = "Product level (m)";
            // 
            // ProductLevelTB2
            // 
            ProductLevelTB2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductLevelTB2.Location = new Point(152, 203);
            ProductLevelTB2.Margin = new Padding(2);
            ProductLevelTB2.MaxLength = 6;
            ProductLevelTB2.Name = "ProductLevelTB2";
            ProductLevelTB2.ReadOnly = true;
            ProductLevelTB2.Size = new Size(112, 23);
            ProductLevelTB2.TabIndex = 84;
            ProductLevelTB2.Text = "0";
            ProductLevelTB2.TextAlign = HorizontalAlignment.Right;
            ProductLevelTB2.WordWrap = false;
            // 
            // ProbeTopMarkTB2
            // 
            ProbeTopMarkTB2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeTopMarkTB2.Location = new Point(152, 146);
            ProbeTopMarkTB2.Margin = new Padding(2);
            ProbeTopMarkTB2.MaxLength = 6;
            ProbeTopMarkTB2.Name = "ProbeTopMarkTB2";
            ProbeTopMarkTB2.ReadOnly = true;
            ProbeTopMarkTB2.Size = new Size(112, 23);
            ProbeTopMarkTB2.TabIndex = 80;
            ProbeTopMarkTB2.Text = "0";
            ProbeTopMarkTB2.TextAlign = HorizontalAlignment.Right;
            ProbeTopMarkTB2.WordWrap = false;
            // 
            // TopMarkLB
            // 
            TopMarkLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TopMarkLB.AutoSize = true;
            TopMarkLB.Location = new Point(16, 149);
            TopMarkLB.Margin = new Padding(2, 0, 2, 0);
            TopMarkLB.Name = "TopMarkLB";
            TopMarkLB.Size = new Size(78, 15);
            TopMarkLB.TabIndex = 81;
            TopMarkLB.Text = "Top mark (m)";
            // 
            // ProbeBottomMarkTB2
            // 
            ProbeBottomMarkTB2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeBottomMarkTB2.Location = new Point(152, 176);
            ProbeBottomMarkTB2.Margin = new Padding(2);
            ProbeBottomMarkTB2.MaxLength = 6;
            ProbeBottomMarkTB2.Name = "ProbeBottomMarkTB2";
            ProbeBottomMarkTB2.ReadOnly = true;
            ProbeBottomMarkTB2.Size = new Size(112, 23);
            ProbeBottomMarkTB2.TabIndex = 82;
            ProbeBottomMarkTB2.Text = "0";
            ProbeBottomMarkTB2.TextAlign = HorizontalAlignment.Right;
            ProbeBottomMarkTB2.WordWrap = false;
            // 
            // BottomMarkLB
            // 
            BottomMarkLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BottomMarkLB.AutoSize = true;
            BottomMarkLB.Location = new Point(16, 180);
            BottomMarkLB.Margin = new Padding(2, 0, 2, 0);
            BottomMarkLB.Name = "BottomMarkLB";
            BottomMarkLB.Size = new Size(99, 15);
            BottomMarkLB.TabIndex = 83;
            BottomMarkLB.Text = "Bottom mark (m)";
            // 
            // AutoTuneDnBN3
            // 
            AutoTuneDnBN3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AutoTuneDnBN3.Enabled = false;
            AutoTuneDnBN3.Location = new Point(49, 592);
            AutoTuneDnBN3.Margin = new Padding(2);
            AutoTuneDnBN3.Name = "AutoTuneDnBN3";
            AutoTuneDnBN3.Size = new Size(215, 30);
            AutoTuneDnBN3.TabIndex = 79;
            AutoTuneDnBN3.Text = "Final Auto adjust DAC";
            AutoTuneDnBN3.UseVisualStyleBackColor = true;
            AutoTuneDnBN3.Click += AutoTuneDnBN3_Click;
            // 
            // AutoTuneDnBN2
            // 
            AutoTuneDnBN2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AutoTuneDnBN2.Enabled = false;
            AutoTuneDnBN2.Location = new Point(49, 466);
            AutoTuneDnBN2.Margin = new Padding(2);
            AutoTuneDnBN2.Name = "AutoTuneDnBN2";
            AutoTuneDnBN2.Size = new Size(215, 30);
            AutoTuneDnBN2.TabIndex = 78;
            AutoTuneDnBN2.Text = "First Auto adjust DAC ";
            AutoTuneDnBN2.UseVisualStyleBackColor = true;
            AutoTuneDnBN2.Click += AutoTuneDnBN2_Click;
            // 
            // SetBottomWaterMarkBN2
            // 
            SetBottomWaterMarkBN2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SetBottomWaterMarkBN2.Enabled = false;
            SetBottomWaterMarkBN2.Location = new Point(49, 550);
            SetBottomWaterMarkBN2.Margin = new Padding(2);
            SetBottomWaterMarkBN2.Name = "SetBottomWaterMarkBN2";
            SetBottomWaterMarkBN2.Size = new Size(215, 30);
            SetBottomWaterMarkBN2.TabIndex = 70;
            SetBottomWaterMarkBN2.Text = "Set Bottom mark using water";
            SetBottomWaterMarkBN2.UseVisualStyleBackColor = true;
            SetBottomWaterMarkBN2.Click += SetBottomWaterMarkBN2_Click;
            // 
            // SetTopMarkBN2
            // 
            SetTopMarkBN2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SetTopMarkBN2.Enabled = false;
            SetTopMarkBN2.Location = new Point(49, 508);
            SetTopMarkBN2.Margin = new Padding(2);
            SetTopMarkBN2.Name = "SetTopMarkBN2";
            SetTopMarkBN2.Size = new Size(215, 30);
            SetTopMarkBN2.TabIndex = 69;
            SetTopMarkBN2.Text = "Set Top mark using fuel ";
            SetTopMarkBN2.UseVisualStyleBackColor = true;
            SetTopMarkBN2.Click += SetTopMarkBN2_Click;
            // 
            // ProbeLengthLB
            // 
            ProbeLengthLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeLengthLB.AutoSize = true;
            ProbeLengthLB.Location = new Point(16, 121);
            ProbeLengthLB.Margin = new Padding(2, 0, 2, 0);
            ProbeLengthLB.Name = "ProbeLengthLB";
            ProbeLengthLB.Size = new Size(66, 15);
            ProbeLengthLB.TabIndex = 68;
            ProbeLengthLB.Text = "Length (m)";
            ProbeLengthLB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProbeLengthTB2
            // 
            ProbeLengthTB2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeLengthTB2.Location = new Point(153, 119);
            ProbeLengthTB2.Margin = new Padding(2);
            ProbeLengthTB2.MaxLength = 6;
            ProbeLengthTB2.Name = "ProbeLengthTB2";
            ProbeLengthTB2.ReadOnly = true;
            ProbeLengthTB2.Size = new Size(112, 23);
            ProbeLengthTB2.TabIndex = 67;
            ProbeLengthTB2.Text = "0";
            ProbeLengthTB2.TextAlign = HorizontalAlignment.Right;
            ProbeLengthTB2.WordWrap = false;
            // 
            // SetConfigBN2
            // 
            SetConfigBN2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SetConfigBN2.Enabled = false;
            SetConfigBN2.Location = new Point(49, 424);
            SetConfigBN2.Margin = new Padding(2);
            SetConfigBN2.Name = "SetConfigBN2";
            SetConfigBN2.Size = new Size(215, 30);
            SetConfigBN2.TabIndex = 66;
            SetConfigBN2.Text = "Set configuration ";
            SetConfigBN2.UseVisualStyleBackColor = true;
            // 
            // ValidateBN
            // 
            ValidateBN.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ValidateBN.Location = new Point(49, 634);
            ValidateBN.Margin = new Padding(2);
            ValidateBN.Name = "ValidateBN";
            ValidateBN.Size = new Size(215, 30);
            ValidateBN.TabIndex = 65;
            ValidateBN.Text = "Validate";
            ValidateBN.UseVisualStyleBackColor = true;
            ValidateBN.Click += ValidateBN_Click;
            // 
            // GetVersionSensorWithAddrPollBN
            // 
            GetVersionSensorWithAddrPollBN.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            GetVersionSensorWithAddrPollBN.Location = new Point(49, 264);
            GetVersionSensorWithAddrPollBN.Margin = new Padding(2);
            GetVersionSensorWithAddrPollBN.Name = "GetVersionSensorWithAddrPollBN";
            GetVersionSensorWithAddrPollBN.Size = new Size(101, 59);
            GetVersionSensorWithAddrPollBN.TabIndex = 64;
            GetVersionSensorWithAddrPollBN.Text = "Get version for Sensor with SerialNo";
            GetVersionSensorWithAddrPollBN.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            GetVersionSensorWithAddrPollBN.UseVisualStyleBackColor = true;
            GetVersionSensorWithAddrPollBN.Click += GetVersionSensorWithAddrPollBN_Click;
            // 
            // GetVersionProbeWithAddrPollBN
            // 
            GetVersionProbeWithAddrPollBN.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            GetVersionProbeWithAddrPollBN.Location = new Point(164, 264);
            GetVersionProbeWithAddrPollBN.Margin = new Padding(2);
            GetVersionProbeWithAddrPollBN.Name = "GetVersionProbeWithAddrPollBN";
            GetVersionProbeWithAddrPollBN.Size = new Size(101, 59);
            GetVersionProbeWithAddrPollBN.TabIndex = 63;
            GetVersionProbeWithAddrPollBN.Text = "Get version for Probe with SerialNo";
            GetVersionProbeWithAddrPollBN.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            GetVersionProbeWithAddrPollBN.UseVisualStyleBackColor = true;
            GetVersionProbeWithAddrPollBN.Click += GetVersionWithAddrPollBN_Click;
            // 
            // DeviceTypeLB
            // 
            DeviceTypeLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DeviceTypeLB.AutoSize = true;
            DeviceTypeLB.Location = new Point(16, 22);
            DeviceTypeLB.Margin = new Padding(2, 0, 2, 0);
            DeviceTypeLB.Name = "DeviceTypeLB";
            DeviceTypeLB.Size = new Size(68, 15);
            DeviceTypeLB.TabIndex = 62;
            DeviceTypeLB.Text = "Device type";
            // 
            // DeviceTypeCB
            // 
            DeviceTypeCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DeviceTypeCB.FormattingEnabled = true;
            DeviceTypeCB.Items.AddRange(new object[] { "Unknown", "EZProbe", "EZSensor" });
            DeviceTypeCB.Location = new Point(120, 19);
            DeviceTypeCB.Margin = new Padding(2);
            DeviceTypeCB.Name = "DeviceTypeCB";
            DeviceTypeCB.Size = new Size(144, 23);
            DeviceTypeCB.TabIndex = 61;
            DeviceTypeCB.SelectedIndexChanged += DeviceTypeCB_SelectedIndexChanged;
            // 
            // InitStatusPollBN
            // 
            InitStatusPollBN.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            InitStatusPollBN.Location = new Point(49, 343);
            InitStatusPollBN.Margin = new Padding(2);
            InitStatusPollBN.Name = "InitStatusPollBN";
            InitStatusPollBN.Size = new Size(215, 30);
            InitStatusPollBN.TabIndex = 60;
            InitStatusPollBN.Text = "Get version";
            InitStatusPollBN.UseVisualStyleBackColor = true;
            InitStatusPollBN.Click += InitStatusPollBN_Click;
            // 
            // SerialNoLB
            // 
            SerialNoLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SerialNoLB.AutoSize = true;
            SerialNoLB.Location = new Point(16, 53);
            SerialNoLB.Margin = new Padding(2, 0, 2, 0);
            SerialNoLB.Name = "SerialNoLB";
            SerialNoLB.Size = new Size(54, 15);
            SerialNoLB.TabIndex = 59;
            SerialNoLB.Text = "Serial No";
            // 
            // InitDeviceBN
            // 
            InitDeviceBN.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            InitDeviceBN.Location = new Point(49, 382);
            InitDeviceBN.Margin = new Padding(2);
            InitDeviceBN.Name = "InitDeviceBN";
            InitDeviceBN.Size = new Size(215, 30);
            InitDeviceBN.TabIndex = 58;
            InitDeviceBN.Text = "Initialize";
            InitDeviceBN.UseVisualStyleBackColor = true;
            InitDeviceBN.Click += InitDeviceBN_Click;
            // 
            // SerialNumberTB
            // 
            SerialNumberTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SerialNumberTB.Location = new Point(120, 52);
            SerialNumberTB.Margin = new Padding(2);
            SerialNumberTB.MaxLength = 9;
            SerialNumberTB.Name = "SerialNumberTB";
            SerialNumberTB.Size = new Size(144, 23);
            SerialNumberTB.TabIndex = 57;
            SerialNumberTB.Text = "0";
            SerialNumberTB.TextAlign = HorizontalAlignment.Right;
            SerialNumberTB.WordWrap = false;
            // 
            // DeviceSubTypeCB
            // 
            DeviceSubTypeCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DeviceSubTypeCB.DropDownStyle = ComboBoxStyle.DropDownList;
            DeviceSubTypeCB.FormattingEnabled = true;
            DeviceSubTypeCB.Location = new Point(49, 84);
            DeviceSubTypeCB.Margin = new Padding(2);
            DeviceSubTypeCB.Name = "DeviceSubTypeCB";
            DeviceSubTypeCB.Size = new Size(215, 23);
            DeviceSubTypeCB.TabIndex = 56;
            DeviceSubTypeCB.SelectedIndexChanged += DeviceSubTypeCB_SelectedIndexChanged;
            // 
            // tabStatus
            // 
            tabStatus.Controls.Add(label26);
            tabStatus.Controls.Add(DeviceStatusTB);
            tabStatus.Controls.Add(label10);
            tabStatus.Controls.Add(WaterLevelTB);
            tabStatus.Controls.Add(label9);
            tabStatus.Controls.Add(ProcessorTempTB);
            tabStatus.Controls.Add(label8);
            tabStatus.Controls.Add(ProbeTempTB);
            tabStatus.Controls.Add(label7);
            tabStatus.Controls.Add(ProductLevelTB);
            tabStatus.Controls.Add(StatusPollBN);
            tabStatus.Location = new Point(4, 24);
            tabStatus.Margin = new Padding(2);
            tabStatus.Name = "tabStatus";
            tabStatus.Padding = new Padding(2);
            tabStatus.Size = new Size(308, 696);
            tabStatus.TabIndex = 2;
            tabStatus.Text = "Status";
            tabStatus.UseVisualStyleBackColor = true;
            // 
            // label26
            // 
            label26.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label26.AutoSize = true;
            label26.Location = new Point(88, 128);
            label26.Margin = new Padding(2, 0, 2, 0);
            label26.Name = "label26";
            label26.Size = new Size(76, 15);
            label26.TabIndex = 45;
            label26.Text = "Device status";
            // 
            // DeviceStatusTB
            // 
            DeviceStatusTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DeviceStatusTB.Location = new Point(178, 128);
            DeviceStatusTB.Margin = new Padding(2);
            DeviceStatusTB.MaxLength = 6;
            DeviceStatusTB.Name = "DeviceStatusTB";
            DeviceStatusTB.ReadOnly = true;
            DeviceStatusTB.Size = new Size(112, 23);
            DeviceStatusTB.TabIndex = 44;
            DeviceStatusTB.Text = "0";
            DeviceStatusTB.TextAlign = HorizontalAlignment.Right;
            DeviceStatusTB.WordWrap = false;
            // 
            // label10
            // 
            label10.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label10.AutoSize = true;
            label10.Location = new Point(80, 48);
            label10.Margin = new Padding(2, 0, 2, 0);
            label10.Name = "label10";
            label10.Size = new Size(87, 15);
            label10.TabIndex = 39;
            label10.Text = "Water level (m)";
            // 
            // WaterLevelTB
            // 
            WaterLevelTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterLevelTB.Location = new Point(178, 47);
            WaterLevelTB.Margin = new Padding(2);
            WaterLevelTB.MaxLength = 6;
            WaterLevelTB.Name = "WaterLevelTB";
            WaterLevelTB.ReadOnly = true;
            WaterLevelTB.Size = new Size(112, 23);
            WaterLevelTB.TabIndex = 38;
            WaterLevelTB.Text = "0";
            WaterLevelTB.TextAlign = HorizontalAlignment.Right;
            WaterLevelTB.WordWrap = false;
            // 
            // label9
            // 
            label9.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label9.AutoSize = true;
            label9.Location = new Point(56, 102);
            label9.Margin = new Padding(2, 0, 2, 0);
            label9.Name = "label9";
            label9.Size = new Size(108, 15);
            label9.TabIndex = 37;
            label9.Text = "Processor temp (C)";
            // 
            // ProcessorTempTB
            // 
            ProcessorTempTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProcessorTempTB.Location = new Point(178, 101);
            ProcessorTempTB.Margin = new Padding(2);
            ProcessorTempTB.MaxLength = 6;
            ProcessorTempTB.Name = "ProcessorTempTB";
            ProcessorTempTB.ReadOnly = true;
            ProcessorTempTB.Size = new Size(112, 23);
            ProcessorTempTB.TabIndex = 36;
            ProcessorTempTB.Text = "0";
            ProcessorTempTB.TextAlign = HorizontalAlignment.Right;
            ProcessorTempTB.WordWrap = false;
            // 
            // label8
            // 
            label8.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label8.AutoSize = true;
            label8.Location = new Point(67, 74);
            label8.Margin = new Padding(2, 0, 2, 0);
            label8.Name = "label8";
            label8.Size = new Size(99, 15);
            label8.TabIndex = 35;
            label8.Text = "Product temp (C)";
            // 
            // ProbeTempTB
            // 
            ProbeTempTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeTempTB.Location = new Point(178, 74);
            ProbeTempTB.Margin = new Padding(2);
            ProbeTempTB.MaxLength = 6;
            ProbeTempTB.Name = "ProbeTempTB";
            ProbeTempTB.ReadOnly = true;
            ProbeTempTB.Size = new Size(112, 23);
            ProbeTempTB.TabIndex = 34;
            ProbeTempTB.Text = "0";
            ProbeTempTB.TextAlign = HorizontalAlignment.Right;
            ProbeTempTB.WordWrap = false;
            // 
            // label7
            // 
            label7.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label7.AutoSize = true;
            label7.Location = new Point(67, 21);
            label7.Margin = new Padding(2, 0, 2, 0);
            label7.Name = "label7";
            label7.Size = new Size(98, 15);
            label7.TabIndex = 33;
            label7.Text = "Product level (m)";
            // 
            // ProductLevelTB
            // 
            ProductLevelTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductLevelTB.Location = new Point(178, 20);
            ProductLevelTB.Margin = new Padding(2);
            ProductLevelTB.MaxLength = 6;
            ProductLevelTB.Name = "ProductLevelTB";
            ProductLevelTB.ReadOnly = true;
            ProductLevelTB.Size = new Size(112, 23);
            ProductLevelTB.TabIndex = 32;
            ProductLevelTB.Text = "0";
            ProductLevelTB.TextAlign = HorizontalAlignment.Right;
            ProductLevelTB.WordWrap = false;
            // 
            // StatusPollBN
            // 
            StatusPollBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            StatusPollBN.Location = new Point(144, 653);
            StatusPollBN.Margin = new Padding(2);
            StatusPollBN.Name = "StatusPollBN";
            StatusPollBN.Size = new Size(143, 30);
            StatusPollBN.TabIndex = 31;
            StatusPollBN.Text = "Get status";
            StatusPollBN.UseVisualStyleBackColor = true;
            StatusPollBN.Click += StatusPollBN_Click;
            // 
            // tabCalibration
            // 
            tabCalibration.Controls.Add(label19);
            tabCalibration.Controls.Add(label18);
            tabCalibration.Controls.Add(WaterTimerTB);
            tabCalibration.Controls.Add(ProductTimerTB);
            tabCalibration.Controls.Add(SetBottomWaterMarkBN);
            tabCalibration.Controls.Add(ProbeTopMarkTB);
            tabCalibration.Controls.Add(label2);
            tabCalibration.Controls.Add(ProbeBottomMarkTB);
            tabCalibration.Controls.Add(label11);
            tabCalibration.Controls.Add(SetTopMarkBN);
            tabCalibration.Controls.Add(GetMArksBN);
            tabCalibration.Controls.Add(SetBottomMarkBN);
            tabCalibration.Location = new Point(4, 24);
            tabCalibration.Margin = new Padding(2);
            tabCalibration.Name = "tabCalibration";
            tabCalibration.Padding = new Padding(2);
            tabCalibration.Size = new Size(308, 696);
            tabCalibration.TabIndex = 1;
            tabCalibration.Text = "Calibration";
            tabCalibration.UseVisualStyleBackColor = true;
            // 
            // label19
            // 
            label19.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label19.AutoSize = true;
            label19.Location = new Point(74, 108);
            label19.Margin = new Padding(2, 0, 2, 0);
            label19.Name = "label19";
            label19.Size = new Size(69, 15);
            label19.TabIndex = 43;
            label19.Text = "Water timer";
            // 
            // label18
            // 
            label18.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label18.AutoSize = true;
            label18.Location = new Point(60, 78);
            label18.Margin = new Padding(2, 0, 2, 0);
            label18.Name = "label18";
            label18.Size = new Size(80, 15);
            label18.TabIndex = 42;
            label18.Text = "Product timer";
            // 
            // WaterTimerTB
            // 
            WaterTimerTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterTimerTB.Location = new Point(151, 107);
            WaterTimerTB.Margin = new Padding(2);
            WaterTimerTB.MaxLength = 6;
            WaterTimerTB.Name = "WaterTimerTB";
            WaterTimerTB.ReadOnly = true;
            WaterTimerTB.Size = new Size(112, 23);
            WaterTimerTB.TabIndex = 41;
            WaterTimerTB.Text = "0";
            WaterTimerTB.TextAlign = HorizontalAlignment.Right;
            WaterTimerTB.WordWrap = false;
            // 
            // ProductTimerTB
            // 
            ProductTimerTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductTimerTB.Location = new Point(151, 77);
            ProductTimerTB.Margin = new Padding(2);
            ProductTimerTB.MaxLength = 6;
            ProductTimerTB.Name = "ProductTimerTB";
            ProductTimerTB.ReadOnly = true;
            ProductTimerTB.Size = new Size(112, 23);
            ProductTimerTB.TabIndex = 40;
            ProductTimerTB.Text = "0";
            ProductTimerTB.TextAlign = HorizontalAlignment.Right;
            ProductTimerTB.WordWrap = false;
            // 
            // SetBottomWaterMarkBN
            // 
            SetBottomWaterMarkBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            SetBottomWaterMarkBN.Enabled = false;
            SetBottomWaterMarkBN.Location = new Point(102, 606);
            SetBottomWaterMarkBN.Margin = new Padding(2);
            SetBottomWaterMarkBN.Name = "SetBottomWaterMarkBN";
            SetBottomWaterMarkBN.Size = new Size(162, 30);
            SetBottomWaterMarkBN.TabIndex = 39;
            SetBottomWaterMarkBN.Text = "Set Bottom - water";
            SetBottomWaterMarkBN.UseVisualStyleBackColor = true;
            SetBottomWaterMarkBN.Click += SetBottomWaterMarkBN_Click;
            // 
            // tabConfigPage
            // 
            tabConfigPage.Controls.Add(DeviceTypesCB);
            tabConfigPage.Controls.Add(WaterOffsetTB);
            tabConfigPage.Controls.Add(label29);
            tabConfigPage.Controls.Add(ProductOffsetTB);
            tabConfigPage.Controls.Add(label28);
            tabConfigPage.Controls.Add(ProductionStateCB);
            tabConfigPage.Controls.Add(VersionPollBN);
            tabConfigPage.Controls.Add(label25);
            tabConfigPage.Controls.Add(ProtocolVersionTB);
            tabConfigPage.Controls.Add(label24);
            tabConfigPage.Controls.Add(FWVersionTB);
            tabConfigPage.Controls.Add(label27);
            tabConfigPage.Controls.Add(label6);
            tabConfigPage.Controls.Add(label5);
            tabConfigPage.Controls.Add(label4);
            tabConfigPage.Controls.Add(ProbeLengthTB);
            tabConfigPage.Controls.Add(label3);
            tabConfigPage.Controls.Add(TankCapacityTB);
            tabConfigPage.Controls.Add(UnitsCB);
            tabConfigPage.Controls.Add(TankTypeCB);
            tabConfigPage.Controls.Add(SetConfigBN);
            tabConfigPage.Controls.Add(GetConfigBN);
            tabConfigPage.Controls.Add(label1);
            tabConfigPage.Controls.Add(AddressTB);
            tabConfigPage.Location = new Point(4, 24);
            tabConfigPage.Margin = new Padding(2);
            tabConfigPage.Name = "tabConfigPage";
            tabConfigPage.Padding = new Padding(2);
            tabConfigPage.Size = new Size(308, 696);
            tabConfigPage.TabIndex = 0;
            tabConfigPage.Text = "Config";
            tabConfigPage.UseVisualStyleBackColor = true;
            // 
            // DeviceTypesCB
            // 
            DeviceTypesCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DeviceTypesCB.FormattingEnabled = true;
            DeviceTypesCB.Items.AddRange(new object[] { "Unknown", "EZProbe", "EZSensor" });
            DeviceTypesCB.Location = new Point(147, 45);
            DeviceTypesCB.Margin = new Padding(2);
            DeviceTypesCB.Name = "DeviceTypesCB";
            DeviceTypesCB.Size = new Size(112, 23);
            DeviceTypesCB.TabIndex = 61;
            DeviceTypesCB.SelectedIndexChanged += DeviceTypesCB_SelectedIndexChanged;
            // 
            // WaterOffsetTB
            // 
            WaterOffsetTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterOffsetTB.Location = new Point(147, 231);
            WaterOffsetTB.Margin = new Padding(2);
            WaterOffsetTB.MaxLength = 6;
            WaterOffsetTB.Name = "WaterOffsetTB";
            WaterOffsetTB.Size = new Size(112, 23);
            WaterOffsetTB.TabIndex = 59;
            WaterOffsetTB.Text = "0";
            WaterOffsetTB.TextAlign = HorizontalAlignment.Right;
            WaterOffsetTB.WordWrap = false;
            // 
            // label29
            // 
            label29.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label29.AutoSize = true;
            label29.Location = new Point(42, 231);
            label29.Margin = new Padding(2, 0, 2, 0);
            label29.Name = "label29";
            label29.Size = new Size(93, 15);
            label29.TabIndex = 60;
            label29.Text = "Water offset (m)";
            // 
            // ProductOffsetTB
            // 
            ProductOffsetTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductOffsetTB.Location = new Point(147, 206);
            ProductOffsetTB.Margin = new Padding(2);
            ProductOffsetTB.MaxLength = 6;
            ProductOffsetTB.Name = "ProductOffsetTB";
            ProductOffsetTB.Size = new Size(112, 23);
            ProductOffsetTB.TabIndex = 57;
            ProductOffsetTB.Text = "0";
            ProductOffsetTB.TextAlign = HorizontalAlignment.Right;
            ProductOffsetTB.WordWrap = false;
            // 
            // label28
            // 
            label28.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label28.AutoSize = true;
            label28.Location = new Point(31, 206);
            label28.Margin = new Padding(2, 0, 2, 0);
            label28.Name = "label28";
            label28.Size = new Size(104, 15);
            label28.TabIndex = 58;
            label28.Text = "Product offset (m)";
            // 
            // ProductionStateCB
            // 
            ProductionStateCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductionStateCB.DropDownStyle = ComboBoxStyle.DropDownList;
            ProductionStateCB.FormattingEnabled = true;
            ProductionStateCB.Items.AddRange(new object[] { "IN_BOOT", "IN_APP_NOT_INITIALIZED", "HARDWARE_TEST_OK", "INIT_CONFIG_OK", "CALIBRATED_OK", "BURNT_IN_OK", "PROBE_OK" });
            ProductionStateCB.Location = new Point(41, 72);
            ProductionStateCB.Margin = new Padding(2);
            ProductionStateCB.Name = "ProductionStateCB";
            ProductionStateCB.Size = new Size(218, 23);
            ProductionStateCB.TabIndex = 55;
            // 
            // VersionPollBN
            // 
            VersionPollBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            VersionPollBN.Location = new Point(116, 559);
            VersionPollBN.Margin = new Padding(2);
            VersionPollBN.Name = "VersionPollBN";
            VersionPollBN.Size = new Size(143, 30);
            VersionPollBN.TabIndex = 54;
            VersionPollBN.Text = "Get version";
            VersionPollBN.UseVisualStyleBackColor = true;
            VersionPollBN.Click += VersionPollBN_Click;
            // 
            // label25
            // 
            label25.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            label25.AutoSize = true;
            label25.Location = new Point(42, 304);
            label25.Margin = new Padding(2, 0, 2, 0);
            label25.Name = "label25";
            label25.Size = new Size(93, 15);
            label25.TabIndex = 53;
            label25.Text = "Protocol Version";
            // 
            // ProtocolVersionTB
            // 
            ProtocolVersionTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ProtocolVersionTB.Location = new Point(147, 301);
            ProtocolVersionTB.Margin = new Padding(2);
            ProtocolVersionTB.MaxLength = 6;
            ProtocolVersionTB.Name = "ProtocolVersionTB";
            ProtocolVersionTB.ReadOnly = true;
            ProtocolVersionTB.Size = new Size(112, 23);
            ProtocolVersionTB.TabIndex = 52;
            ProtocolVersionTB.Text = "0";
            ProtocolVersionTB.TextAlign = HorizontalAlignment.Right;
            ProtocolVersionTB.WordWrap = false;
            // 
            // label24
            // 
            label24.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            label24.AutoSize = true;
            label24.Location = new Point(70, 277);
            label24.Margin = new Padding(2, 0, 2, 0);
            label24.Name = "label24";
            label24.Size = new Size(65, 15);
            label24.TabIndex = 51;
            label24.Text = "FW Version";
            // 
            // FWVersionTB
            // 
            FWVersionTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            FWVersionTB.Location = new Point(147, 274);
            FWVersionTB.Margin = new Padding(2);
            FWVersionTB.MaxLength = 6;
            FWVersionTB.Name = "FWVersionTB";
            FWVersionTB.ReadOnly = true;
            FWVersionTB.Size = new Size(112, 23);
            FWVersionTB.TabIndex = 50;
            FWVersionTB.Text = "0";
            FWVersionTB.TextAlign = HorizontalAlignment.Right;
            FWVersionTB.WordWrap = false;
            // 
            // label27
            // 
            label27.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label27.AutoSize = true;
            label27.Location = new Point(67, 48);
            label27.Margin = new Padding(2, 0, 2, 0);
            label27.Name = "label27";
            label27.Size = new Size(68, 15);
            label27.TabIndex = 49;
            label27.Text = "Device type";
            // 
            // label6
            // 
            label6.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label6.AutoSize = true;
            label6.Location = new Point(101, 134);
            label6.Margin = new Padding(2, 0, 2, 0);
            label6.Name = "label6";
            label6.Size = new Size(34, 15);
            label6.TabIndex = 45;
            label6.Text = "Units";
            // 
            // label5
            // 
            label5.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label5.AutoSize = true;
            label5.Location = new Point(77, 105);
            label5.Margin = new Padding(2, 0, 2, 0);
            label5.Name = "label5";
            label5.Size = new Size(58, 15);
            label5.TabIndex = 44;
            label5.Text = "Tank Type";
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Location = new Point(38, 182);
            label4.Margin = new Padding(2, 0, 2, 0);
            label4.Name = "label4";
            label4.Size = new Size(97, 15);
            label4.TabIndex = 43;
            label4.Text = "Probe length (m)";
            // 
            // ProbeLengthTB
            // 
            ProbeLengthTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProbeLengthTB.Location = new Point(147, 182);
            ProbeLengthTB.Margin = new Padding(2);
            ProbeLengthTB.MaxLength = 6;
            ProbeLengthTB.Name = "ProbeLengthTB";
            ProbeLengthTB.Size = new Size(112, 23);
            ProbeLengthTB.TabIndex = 42;
            ProbeLengthTB.Text = "0";
            ProbeLengthTB.TextAlign = HorizontalAlignment.Right;
            ProbeLengthTB.WordWrap = false;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label3.AutoSize = true;
            label3.Location = new Point(40, 157);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new Size(95, 15);
            label3.TabIndex = 41;
            label3.Text = "Tank capacity (L)";
            // 
            // TankCapacityTB
            // 
            TankCapacityTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TankCapacityTB.Location = new Point(147, 157);
            TankCapacityTB.Margin = new Padding(2);
            TankCapacityTB.MaxLength = 6;
            TankCapacityTB.Name = "TankCapacityTB";
            TankCapacityTB.Size = new Size(112, 23);
            TankCapacityTB.TabIndex = 40;
            TankCapacityTB.Text = "0";
            TankCapacityTB.TextAlign = HorizontalAlignment.Right;
            TankCapacityTB.WordWrap = false;
            // 
            // UnitsCB
            // 
            UnitsCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            UnitsCB.DropDownStyle = ComboBoxStyle.DropDownList;
            UnitsCB.FormattingEnabled = true;
            UnitsCB.Items.AddRange(new object[] { "Unknown Units", "Metric Units", "Imperial Units" });
            UnitsCB.Location = new Point(147, 131);
            UnitsCB.Margin = new Padding(2);
            UnitsCB.Name = "UnitsCB";
            UnitsCB.Size = new Size(112, 23);
            UnitsCB.TabIndex = 39;
            // 
            // TankTypeCB
            // 
            TankTypeCB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TankTypeCB.DropDownStyle = ComboBoxStyle.DropDownList;
            TankTypeCB.FormattingEnabled = true;
            TankTypeCB.Items.AddRange(new object[] { "Unknown Tank", "Horizontal Tank", "Vertical Tank" });
            TankTypeCB.Location = new Point(147, 102);
            TankTypeCB.Margin = new Padding(2);
            TankTypeCB.Name = "TankTypeCB";
            TankTypeCB.Size = new Size(112, 23);
            TankTypeCB.TabIndex = 38;
            // 
            // SetConfigBN
            // 
            SetConfigBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            SetConfigBN.Enabled = false;
            SetConfigBN.Location = new Point(116, 646);
            SetConfigBN.Margin = new Padding(2);
            SetConfigBN.Name = "SetConfigBN";
            SetConfigBN.Size = new Size(143, 30);
            SetConfigBN.TabIndex = 37;
            SetConfigBN.Text = "Set config ";
            SetConfigBN.UseVisualStyleBackColor = true;
            SetConfigBN.Click += SetConfigBN_Click;
            // 
            // GetConfigBN
            // 
            GetConfigBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            GetConfigBN.Location = new Point(116, 602);
            GetConfigBN.Margin = new Padding(2);
            GetConfigBN.Name = "GetConfigBN";
            GetConfigBN.Size = new Size(143, 30);
            GetConfigBN.TabIndex = 36;
            GetConfigBN.Text = "Get config";
            GetConfigBN.UseVisualStyleBackColor = true;
            GetConfigBN.Click += GetConfigBN_Click;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new Point(86, 18);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new Size(49, 15);
            label1.TabIndex = 35;
            label1.Text = "Address";
            // 
            // AddressTB
            // 
            AddressTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AddressTB.Location = new Point(147, 18);
            AddressTB.Margin = new Padding(2);
            AddressTB.MaxLength = 6;
            AddressTB.Name = "AddressTB";
            AddressTB.Size = new Size(112, 23);
            AddressTB.TabIndex = 34;
            AddressTB.Text = "0";
            AddressTB.TextAlign = HorizontalAlignment.Right;
            AddressTB.WordWrap = false;
            // 
            // tabPWM
            // 
            tabPWM.Controls.Add(DACRangesCB);
            tabPWM.Controls.Add(AutoTuneDnBN);
            tabPWM.Controls.Add(label12);
            tabPWM.Controls.Add(DACSlopeUpDn);
            tabPWM.Controls.Add(label30);
            tabPWM.Controls.Add(PulseVelicityTB);
            tabPWM.Controls.Add(label23);
            tabPWM.Controls.Add(PulserVoltageTB);
            tabPWM.Controls.Add(label22);
            tabPWM.Controls.Add(InputVoltageTB);
            tabPWM.Controls.Add(label21);
            tabPWM.Controls.Add(WaterWidthTB);
            tabPWM.Controls.Add(label20);
            tabPWM.Controls.Add(ProductWidthTB);
            tabPWM.Controls.Add(label17);
            tabPWM.Controls.Add(WidthUsUpDown);
            tabPWM.Controls.Add(label16);
            tabPWM.Controls.Add(DutyUpDown);
            tabPWM.Controls.Add(label15);
            tabPWM.Controls.Add(PeriodUpDown);
            tabPWM.Controls.Add(label13);
            tabPWM.Controls.Add(ChargeMSUpDown);
            tabPWM.Controls.Add(SetDACRefBN);
            tabPWM.Controls.Add(DACRefPollBN);
            tabPWM.Controls.Add(label14);
            tabPWM.Controls.Add(RefDACUpDown);
            tabPWM.Location = new Point(4, 24);
            tabPWM.Margin = new Padding(2);
            tabPWM.Name = "tabPWM";
            tabPWM.Padding = new Padding(2);
            tabPWM.Size = new Size(308, 696);
            tabPWM.TabIndex = 3;
            tabPWM.Text = "Pulser";
            tabPWM.UseVisualStyleBackColor = true;
            // 
            // DACRangesCB
            // 
            DACRangesCB.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            DACRangesCB.DropDownStyle = ComboBoxStyle.DropDownList;
            DACRangesCB.FormattingEnabled = true;
            DACRangesCB.Items.AddRange(new object[] { "Lower range only 2 floats", "Upper & Lower range 2 floats", "Upper range only 2 floats", "Lower range only 1 float", "Upper & Lower range  1 float", "Upper range only 1 float" });
            DACRangesCB.Location = new Point(20, 584);
            DACRangesCB.Name = "DACRangesCB";
            DACRangesCB.Size = new Size(237, 23);
            DACRangesCB.TabIndex = 79;
            DACRangesCB.SelectedIndexChanged += DACRangesCB_SelectedIndexChanged;
            // 
            // AutoTuneDnBN
            // 
            AutoTuneDnBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AutoTuneDnBN.Enabled = false;
            AutoTuneDnBN.Location = new Point(20, 659);
            AutoTuneDnBN.Margin = new Padding(2);
            AutoTuneDnBN.Name = "AutoTuneDnBN";
            AutoTuneDnBN.Size = new Size(121, 30);
            AutoTuneDnBN.TabIndex = 77;
            AutoTuneDnBN.Text = "Auto adjust DAC";
            AutoTuneDnBN.UseVisualStyleBackColor = true;
            AutoTuneDnBN.Click += AutoTuneDnBN_Click;
            // 
            // label12
            // 
            label12.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label12.AutoSize = true;
            label12.Location = new Point(81, 121);
            label12.Margin = new Padding(2, 0, 2, 0);
            label12.Name = "label12";
            label12.Size = new Size(63, 15);
            label12.TabIndex = 74;
            label12.Text = "DAC Slope";
            // 
            // DACSlopeUpDn
            // 
            DACSlopeUpDn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DACSlopeUpDn.Location = new Point(152, 120);
            DACSlopeUpDn.Margin = new Padding(2);
            DACSlopeUpDn.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            DACSlopeUpDn.Name = "DACSlopeUpDn";
            DACSlopeUpDn.Size = new Size(56, 23);
            DACSlopeUpDn.TabIndex = 73;
            DACSlopeUpDn.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // label30
            // 
            label30.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label30.AutoSize = true;
            label30.Location = new Point(23, 268);
            label30.Margin = new Padding(2, 0, 2, 0);
            label30.Name = "label30";
            label30.Size = new Size(121, 15);
            label30.TabIndex = 72;
            label30.Text = "Pulse veloicity (us/m)";
            // 
            // PulseVelicityTB
            // 
            PulseVelicityTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            PulseVelicityTB.Location = new Point(152, 268);
            PulseVelicityTB.Margin = new Padding(2);
            PulseVelicityTB.MaxLength = 6;
            PulseVelicityTB.Name = "PulseVelicityTB";
            PulseVelicityTB.ReadOnly = true;
            PulseVelicityTB.Size = new Size(106, 23);
            PulseVelicityTB.TabIndex = 71;
            PulseVelicityTB.Text = "0";
            PulseVelicityTB.TextAlign = HorizontalAlignment.Right;
            PulseVelicityTB.WordWrap = false;
            // 
            // label23
            // 
            label23.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label23.AutoSize = true;
            label23.Location = new Point(60, 241);
            label23.Margin = new Padding(2, 0, 2, 0);
            label23.Name = "label23";
            label23.Size = new Size(81, 15);
            label23.TabIndex = 70;
            label23.Text = "Pulser Voltage";
            // 
            // PulserVoltageTB
            // 
            PulserVoltageTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            PulserVoltageTB.Location = new Point(152, 241);
            PulserVoltageTB.Margin = new Padding(2);
            PulserVoltageTB.MaxLength = 6;
            PulserVoltageTB.Name = "PulserVoltageTB";
            PulserVoltageTB.ReadOnly = true;
            PulserVoltageTB.Size = new Size(106, 23);
            PulserVoltageTB.TabIndex = 69;
            PulserVoltageTB.Text = "0";
            PulserVoltageTB.TextAlign = HorizontalAlignment.Right;
            PulserVoltageTB.WordWrap = false;
            // 
            // label22
            // 
            label22.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label22.AutoSize = true;
            label22.Location = new Point(65, 215);
            label22.Margin = new Padding(2, 0, 2, 0);
            label22.Name = "label22";
            label22.Size = new Size(77, 15);
            label22.TabIndex = 68;
            label22.Text = "Input Voltage";
            // 
            // InputVoltageTB
            // 
            InputVoltageTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            InputVoltageTB.Location = new Point(152, 217);
            InputVoltageTB.Margin = new Padding(2);
            InputVoltageTB.MaxLength = 6;
            InputVoltageTB.Name = "InputVoltageTB";
            InputVoltageTB.ReadOnly = true;
            InputVoltageTB.Size = new Size(106, 23);
            InputVoltageTB.TabIndex = 67;
            InputVoltageTB.Text = "0";
            InputVoltageTB.TextAlign = HorizontalAlignment.Right;
            InputVoltageTB.WordWrap = false;
            // 
            // label21
            // 
            label21.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label21.AutoSize = true;
            label21.Location = new Point(39, 191);
            label21.Margin = new Padding(2, 0, 2, 0);
            label21.Name = "label21";
            label21.Size = new Size(104, 15);
            label21.TabIndex = 66;
            label21.Text = "Water Pulse Width";
            // 
            // WaterWidthTB
            // 
            WaterWidthTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WaterWidthTB.Location = new Point(152, 193);
            WaterWidthTB.Margin = new Padding(2);
            WaterWidthTB.MaxLength = 6;
            WaterWidthTB.Name = "WaterWidthTB";
            WaterWidthTB.ReadOnly = true;
            WaterWidthTB.Size = new Size(106, 23);
            WaterWidthTB.TabIndex = 65;
            WaterWidthTB.Text = "0";
            WaterWidthTB.TextAlign = HorizontalAlignment.Right;
            WaterWidthTB.WordWrap = false;
            // 
            // label20
            // 
            label20.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label20.AutoSize = true;
            label20.Location = new Point(26, 167);
            label20.Margin = new Padding(2, 0, 2, 0);
            label20.Name = "label20";
            label20.Size = new Size(115, 15);
            label20.TabIndex = 64;
            label20.Text = "Product Pulse Width";
            // 
            // ProductWidthTB
            // 
            ProductWidthTB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProductWidthTB.Location = new Point(152, 169);
            ProductWidthTB.Margin = new Padding(2);
            ProductWidthTB.MaxLength = 6;
            ProductWidthTB.Name = "ProductWidthTB";
            ProductWidthTB.ReadOnly = true;
            ProductWidthTB.Size = new Size(106, 23);
            ProductWidthTB.TabIndex = 63;
            ProductWidthTB.Text = "0";
            ProductWidthTB.TextAlign = HorizontalAlignment.Right;
            ProductWidthTB.WordWrap = false;
            // 
            // label17
            // 
            label17.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label17.AutoSize = true;
            label17.Location = new Point(51, 143);
            label17.Margin = new Padding(2, 0, 2, 0);
            label17.Name = "label17";
            label17.Size = new Size(93, 15);
            label17.TabIndex = 62;
            label17.Text = "Pulse Wdith (us)";
            // 
            // WidthUsUpDown
            // 
            WidthUsUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            WidthUsUpDown.Location = new Point(152, 143);
            WidthUsUpDown.Margin = new Padding(2);
            WidthUsUpDown.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            WidthUsUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            WidthUsUpDown.Name = "WidthUsUpDown";
            WidthUsUpDown.Size = new Size(56, 23);
            WidthUsUpDown.TabIndex = 61;
            WidthUsUpDown.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // label16
            // 
            label16.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label16.AutoSize = true;
            label16.Location = new Point(113, 49);
            label16.Margin = new Padding(2, 0, 2, 0);
            label16.Name = "label16";
            label16.Size = new Size(32, 15);
            label16.TabIndex = 60;
            label16.Text = "Duty";
            // 
            // DutyUpDown
            // 
            DutyUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            DutyUpDown.Location = new Point(152, 46);
            DutyUpDown.Margin = new Padding(2);
            DutyUpDown.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            DutyUpDown.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            DutyUpDown.Name = "DutyUpDown";
            DutyUpDown.Size = new Size(56, 23);
            DutyUpDown.TabIndex = 59;
            DutyUpDown.Value = new decimal(new int[] { 15, 0, 0, 0 });
            // 
            // label15
            // 
            label15.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label15.AutoSize = true;
            label15.Location = new Point(103, 24);
            label15.Margin = new Padding(2, 0, 2, 0);
            label15.Name = "label15";
            label15.Size = new Size(41, 15);
            label15.TabIndex = 58;
            label15.Text = "Period";
            // 
            // PeriodUpDown
            // 
            PeriodUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            PeriodUpDown.Location = new Point(152, 22);
            PeriodUpDown.Margin = new Padding(2);
            PeriodUpDown.Maximum = new decimal(new int[] { 320, 0, 0, 0 });
            PeriodUpDown.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            PeriodUpDown.Name = "PeriodUpDown";
            PeriodUpDown.Size = new Size(56, 23);
            PeriodUpDown.TabIndex = 57;
            PeriodUpDown.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // label13
            // 
            label13.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label13.AutoSize = true;
            label13.Location = new Point(72, 73);
            label13.Margin = new Padding(2, 0, 2, 0);
            label13.Name = "label13";
            label13.Size = new Size(72, 15);
            label13.TabIndex = 56;
            label13.Text = "Charge (ms)";
            // 
            // ChargeMSUpDown
            // 
            ChargeMSUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ChargeMSUpDown.Location = new Point(152, 71);
            ChargeMSUpDown.Margin = new Padding(2);
            ChargeMSUpDown.Maximum = new decimal(new int[] { 25, 0, 0, 0 });
            ChargeMSUpDown.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            ChargeMSUpDown.Name = "ChargeMSUpDown";
            ChargeMSUpDown.Size = new Size(56, 23);
            ChargeMSUpDown.TabIndex = 55;
            ChargeMSUpDown.Value = new decimal(new int[] { 8, 0, 0, 0 });
            // 
            // SetDACRefBN
            // 
            SetDACRefBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            SetDACRefBN.Enabled = false;
            SetDACRefBN.Location = new Point(153, 623);
            SetDACRefBN.Margin = new Padding(2);
            SetDACRefBN.Name = "SetDACRefBN";
            SetDACRefBN.Size = new Size(105, 30);
            SetDACRefBN.TabIndex = 54;
            SetDACRefBN.Text = "Set pulser pars";
            SetDACRefBN.UseVisualStyleBackColor = true;
            SetDACRefBN.Click += SetDACRefBN_Click;
            // 
            // DACRefPollBN
            // 
            DACRefPollBN.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            DACRefPollBN.Location = new Point(152, 659);
            DACRefPollBN.Margin = new Padding(2);
            DACRefPollBN.Name = "DACRefPollBN";
            DACRefPollBN.Size = new Size(105, 30);
            DACRefPollBN.TabIndex = 53;
            DACRefPollBN.Text = "Get pulser pars";
            DACRefPollBN.UseVisualStyleBackColor = true;
            DACRefPollBN.Click += DACRefPollBN_Click;
            // 
            // label14
            // 
            label14.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label14.AutoSize = true;
            label14.Location = new Point(65, 97);
            label14.Margin = new Padding(2, 0, 2, 0);
            label14.Name = "label14";
            label14.Size = new Size(80, 15);
            label14.TabIndex = 52;
            label14.Text = "Ref DAC (mV)";
            // 
            // RefDACUpDown
            // 
            RefDACUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            RefDACUpDown.Increment = new decimal(new int[] { 25, 0, 0, 0 });
            RefDACUpDown.Location = new Point(152, 97);
            RefDACUpDown.Margin = new Padding(2);
            RefDACUpDown.Maximum = new decimal(new int[] { 3300, 0, 0, 0 });
            RefDACUpDown.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            RefDACUpDown.Name = "RefDACUpDown";
            RefDACUpDown.Size = new Size(56, 23);
            RefDACUpDown.TabIndex = 51;
            RefDACUpDown.Value = new decimal(new int[] { 800, 0, 0, 0 });
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1240, 761);
            Controls.Add(probeTabs);
            Controls.Add(SerialLogTB);
            Controls.Add(menuStrip1);
            HelpButton = true;
            MainMenuStrip = menuStrip1;
            Margin = new Padding(2);
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "EZProtocol";
            HelpButtonClicked += MainForm_HelpButtonClicked;
            FormClosing += MainForm_FormClosing;
            Load += Form1_Load;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            probeTabs.ResumeLayout(false);
            tabInit.ResumeLayout(false);
            tabInit.PerformLayout();
            tabStatus.ResumeLayout(false);
            tabStatus.PerformLayout();
            tabCalibration.ResumeLayout(false);
            tabCalibration.PerformLayout();
            tabConfigPage.ResumeLayout(false);
            tabConfigPage.PerformLayout();
            tabPWM.ResumeLayout(false);
            tabPWM.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DACSlopeUpDn).EndInit();
            ((System.ComponentModel.ISupportInitialize)WidthUsUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)DutyUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)PeriodUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)ChargeMSUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)RefDACUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private RichTextBox SerialLogTB;
        private Label label2;
        private TextBox ProbeTopMarkTB;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem selectPortToolStripMenuItem;
        private ToolStripMenuItem commandToolStripMenuItem;
        private ToolStripMenuItem clearLogToolStripMenuItem;
        private ToolStripMenuItem logToFIleToolStripMenuItem;
        private ToolStripMenuItem closeLogFileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem1;
        private ToolStripMenuItem firmwareToolStripMenuItem;
        private ToolStripMenuItem upgradeFirmwareToolStripMenuItem;
        private ToolStripMenuItem commsToolStripMenuItem;
        private ToolStripMenuItem showRawDataToolStripMenuItem;
        private ToolStripMenuItem showHexDataToolStripMenuItem;
        private ToolStripMenuItem repeatLastPollToolStripMenuItem;
        private ToolStripMenuItem commsEchoToolStripMenuItem;
        private ToolStripMenuItem generateCSVToolStripMenuItem;
        private System.Windows.Forms.Timer RepeatTimer;
        private Label label11;
        private TextBox ProbeBottomMarkTB;
        private Button SetTopMarkBN;
        private Button GetMArksBN;
        private Button SetBottomMarkBN;
        private TabControl probeTabs;
        private TabPage tabInit;
        private Label WaterLevelLB;
        private TextBox WaterLevelTB2;
        private Label ProductLevelLB;
        private TextBox ProductLevelTB2;
        private TextBox ProbeTopMarkTB2;
        private Label TopMarkLB;
        private TextBox ProbeBottomMarkTB2;
        private Label BottomMarkLB;
        private Button AutoTuneDnBN3;
        private Button AutoTuneDnBN2;
        private Button SetBottomWaterMarkBN2;
        private Button SetTopMarkBN2;
        private Label ProbeLengthLB;
        private TextBox ProbeLengthTB2;
        private Button SetConfigBN2;
        private Button ValidateBN;
        private Button GetVersionSensorWithAddrPollBN;
        private Button GetVersionProbeWithAddrPollBN;
        private Label DeviceTypeLB;
        private ComboBox DeviceTypeCB;
        private Button InitStatusPollBN;
        private Label SerialNoLB;
        private Button InitDeviceBN;
        private TextBox SerialNumberTB;
        private ComboBox DeviceSubTypeCB;
        private TabPage tabStatus;
        private Label label26;
        private TextBox DeviceStatusTB;
        private Label label10;
        private TextBox WaterLevelTB;
        private Label label9;
        private TextBox ProcessorTempTB;
        private Label label8;
        private TextBox ProbeTempTB;
        private Label label7;
        private TextBox ProductLevelTB;
        private Button StatusPollBN;
        private TabPage tabCalibration;
        private Label label19;
        private Label label18;
        private TextBox WaterTimerTB;
        private TextBox ProductTimerTB;
        private Button SetBottomWaterMarkBN;
        private TabPage tabConfigPage;
        private ComboBox DeviceTypesCB;
        private TextBox WaterOffsetTB;
        private Label label29;
        private TextBox ProductOffsetTB;
        private Label label28;
        private ComboBox ProductionStateCB;
        private Button VersionPollBN;
        private Label label25;
        private TextBox ProtocolVersionTB;
        private Label label24;
        private TextBox FWVersionTB;
        private Label label27;
        private Label label6;
        private Label label5;
        private Label label4;
        private TextBox ProbeLengthTB;
        private Label label3;
        private TextBox TankCapacityTB;
        private ComboBox UnitsCB;
        private ComboBox TankTypeCB;
        private Button SetConfigBN;
        private Button GetConfigBN;
        private Label label1;
        private TextBox AddressTB;
        private TabPage tabPWM;
        private ComboBox DACRangesCB;
        private Button AutoTuneDnBN;
        private Label label12;
        private NumericUpDown DACSlopeUpDn;
        private Label label30;
        private TextBox PulseVelicityTB;
        private Label label23;
        private TextBox PulserVoltageTB;
        private Label label22;
        private TextBox InputVoltageTB;
        private Label label21;
        private TextBox WaterWidthTB;
        private Label label20;
        private TextBox ProductWidthTB;
        private Label label17;
        private NumericUpDown WidthUsUpDown;
        private Label label16;
        private NumericUpDown DutyUpDown;
        private Label label15;
        private NumericUpDown PeriodUpDown;
        private Label label13;
        private NumericUpDown ChargeMSUpDown;
        private Button SetDACRefBN;
        private Button DACRefPollBN;
        private Label label14;
        private NumericUpDown RefDACUpDown;
    }
}
