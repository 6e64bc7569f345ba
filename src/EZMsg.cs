/*
 * Builds and parses frames of a byte-oriented field protocol used to poll and configure probes and
 * sensors and to drive a device boot loader. Outgoing frames are built by InitMsg, a run of marker
 * and value appends, then FinishMsg, which adds the CRC and end marker. Incoming bytes enter
 * through RxBytes or AppendRx; CheckMsg finds and verifies one complete frame, ProcessMsg decodes
 * its fields into the public members, and RemoveMsg drops it so the next frame can be checked.
 * Each protocol byte is held as a 16-bit word in which every bit becomes a bit pair, and the
 * buffer, its length counters and the read cursor _pos are shared by all these methods. Numbers
 * travel as BCD digits, text as raw characters and flash pages as run-length-coded bytes, with
 * data bytes of 0xA0 or more escaped so they never look like markers.
 */
using System;

namespace EZProtocol
{
    /// <summary>
    /// One instance serves as both frame builder and frame parser over the same buffer: InitMsg
    /// empties the buffer, so building a frame discards any received bytes still waiting, and
    /// ProcessMsg resets every decoded member before filling in the fields it finds.
    /// </summary>
    public class EZMsg
    {
        //************** Enums ***************

        public enum TProtocolMarker : byte
        {
            //MSG marker values
            M_PACK = 0xA0,

            //READING marker values
            F_PROTOCOL_VERSION = 0xA1,       //#161
            F_TYPE = 0xA2,                   //#162
            F_OEM = 0xA3,                    //#163
            F_VERSION = 0xA4,                //#164
            F_DO_READING = 0xA5,             //#165
            F_PROD_LEVEL = 0xA6,
            F_PROD_LEVEL_OFFSET = 0xA7,
            F_PROD_VOLUME = 0xA8,
            F_WATER_LEVEL = 0xA9,
            F_WATER_LEVEL_OFFSET = 0xAA,
            F_WATER_VOLUME = 0xAB,
            F_STATUS = 0xAC,
            F_PROD_TEMP = 0xAD,
            F_SET_BOTTOM_WATER = 0xAE,        //# 174
            F_UMC_TEMP = 0xAF,
            F_ERROR_CODE = 0xB0,
            F_SERIAL_NUMBER = 0xB1,
            F_UUID = 0xB2,
            F_READ_RATE = 0xB3,
            F_GOTO_BOOT = 0xB4,
            F_UNITS_TYPE = 0xB5,
            F_TANK_CAPACITY = 0xB6,
            F_TANK_TYPE = 0xB7,
            F_TANK_DIAMETER = 0xB8,
            F_PULSE_VELOCITY = 0xB9,
            F_CALIBRATION_K = 0xBA,
            F_PROBE_LENGTH = 0xBB,
            F_HAS_WATER_FLOAT = 0xBC,
            F_STEPUP_VOLTAGE = 0xBD,
            F_INPUT_VOLTAGE = 0xBE,
            F_DAC_REF = 0xBF,
            F_FILTER_DEPTH = 0xC0,
            F_PRODUCT_TIMER = 0xC1,         //# 193
            F_WATER_TIMER = 0xC2,
            F_SET_PROBE_TOP = 0xC3,
            F_SET_BOTTOM_PRODUCT = 0xC4,
            F_PWM_CHARGE_MS = 0xC5,
            F_PWM_PERIOD_CYC = 0xC6,             //# 198
            F_PWM_DUTY_CYC = 0xC7,
            F_PULSE_WIDTH_US = 0xC8,
            F_BOOT_REASON = 0xC9,
            F_PULSER_INTS = 0xCA,
            F_PRODUCTION_STATE = 0xCB,
            F_PRODUCT_WIDTH = 0xCC,
            F_WATER_WIDTH = 0xCD,
            F_VREF_SLOPE = 0xCE,

            //BOOTLOADER marker values
            B_VERSION = 0xE0,
            B_CRC = 0xE1,
            B_STATUS = 0xE2,
            B_PAGE_NUMBER = 0xE3,
            B_ERASE_PAGE = 0xE4,
            B_READ_PAGE = 0xE5,
            B_WRITE_PAGE = 0xE6,
            B_VERIFY_PAGE = 0xE7,
            B_ERROR_CODE = 0xE8,
            B_RESET = 0xE9,
            B_JUMP_APP = 0xEA,

            //MSG ID markers
            M_STX = 0xFA,      //Message begin
            M_CRC = 0xFB,      //CRC for the message
            M_ETX = 0xFC,      //Message end
            M_MULT = 0xFD,      //Multiple range indicator
        };

        /// <summary>
        /// Chosen by DebugStr from the last field marker it met, and passed to Byte2Res to decide
        /// whether the following data bytes print as BCD digit pairs, as characters, as hex, or as
        /// unknown bytes.
        /// </summary>
        private enum TFieldType
        {
            UNKNOWN_FTYPE,
            BCD_FTYPE,
            ASCII_FTYPE,
            HEX_FTYPE,
        };

        /// <summary>
        /// CheckMsg reports its scan with IDLE when the buffer holds no start marker, RXING when a
        /// start is found but no end yet, GOOD after the CRC and address check out, and BAD_FORMAT
        /// or BAD_CRC when the frame is rejected and the buffer emptied.
        /// </summary>
        public enum TMsgState : byte
        {
            IDLE_MSG_STATE,
            RXING_MSG_STATE,
            GOOD_MSG_STATE,
            BAD_FORMAT_MSG_STATE,
            BAD_CRC_MSG_STATE,
            BAD_ADDR_MSG_STATE,
            INVALID_MSG_STATE,
        };

        /// <summary>
        /// Device-reported error numbers arrive as BCD and are cast straight into this enum, so a
        /// device sending the digits 15 yields 0x0F, BAD_CRC_ERROR; UNDEFINED_ERROR is the reset
        /// value InitVars gives every error member.
        /// </summary>
        public enum TErrorCode : UInt32
        {
            UNDEFINED_ERROR = 0xFFFFFFFF,
            NO_PROTOCOL_ERROR = 0x00000000,
            UNSUPPORTED_FIELD_ERROR = 0x00000001,
            UNKNOWN_FIELD_ERROR = 0x00000002,
            BCD_FORMAT_ERROR = 0x00000003,
            ASCII_FORMAT_ERROR = 0x00000004,
            HEX_FORMAT_ERROR = 0x00000005,
            BUFFER_OVERFLOW_ERROR = 0x00000006,
            DEVICE_TYPE_ERROR = 0x00000007,
            NO_ADDRESS_ERROR = 0x00000008,
            WRONG_ADDRESS_ERROR = 0x00000009,
            BAD_PAGE_ERROR = 0x0000000A,
            BAD_ERASE_ERROR = 0x0000000B,
            BAD_WRITE_ERROR = 0x0000000C,
            BAD_READ_ERROR = 0x0000000D,
            BAD_VERIFY_ERROR = 0x0000000E,
            BAD_CRC_ERROR = 0x0000000F,
            APP_VERIFY_FAILED_ERROR = 0x00000010,
            CONFIG_LOCKED_ERROR = 0x00000011,
            TIMER_BAD_ERROR = 0x00000012,
            READ_ONLY_ERROR = 0x00000013,
            BAD_VALUE_ERROR = 0x00000014,
        };

        /// <summary>
        /// Numbering starts at -1 so that BOOT_DEVICE_TYPE is 0, PROBE_DEVICE_TYPE is 1 and
        /// SENSOR_DEVICE_TYPE is 2.
        /// </summary>
        public enum EDeviceType : short
        {
            INVALID_DEVICE_TYPE = -1,
            BOOT_DEVICE_TYPE,
            PROBE_DEVICE_TYPE,
            SENSOR_DEVICE_TYPE,
            LAST_DEVICE_TYPE
        };

        public enum EDeviceStatus : short
        {
            INVALID_STATUS = -1,
            IN_BOOT_OK_STATUS,
            IN_BOOT_ERR_STATUS,
            PROBE_OK_STATUS,
            PROBE_SINGLE_FLOAT_STATUS,
            PROBE_NO_FLOATS_STATUS,
            PROBE_ERR_STATUS,
            SENSOR_OK_STATUS,
            SENSOR_ALARM_STATUS,
            SENSOR_NO_FLOAT_STATUS,
            SENSOR_ERR_STATUS,
            SENSOR_UNDEFINED_EZSTATUS,
            GOING_TO_BOOT_EZSTATUS,
            GOING_TO_APP_EZSTATUS,
            LAST_STATUS
        };

        // What a device reports in F_STATUS while its boot loader or its application runs.
        public enum TDeviceStatus : UInt32
        {
            /// <summary>
            /// These take the numeric values of the matching EDeviceStatus entries, 0 for the boot
            /// loader and 2 for the application, so they can be compared with the number ProcessMsg
            /// stores in DeviceStatus.
            /// </summary>
            RUNNING_BOOT_DEVICE_STATUS = (UInt32)EDeviceStatus.IN_BOOT_OK_STATUS,
            RUNNING_APP_DEVICE_STATUS = (UInt32)EDeviceStatus.PROBE_OK_STATUS,
        };

        /// <summary>
        /// Each value is a distinct power of two, so a reason word can be tested against them with
        /// a bitwise AND.
        /// </summary>
        public enum EResetReason : short
        {
            RESET_REASON_POR = 1,       // Power on 
            RESET_REASON_BOD12 = 2,    // BrownOut Detector
            RESET_REASON_BOD33 = 4,   // BrownOut Detector
            RESET_REASON_EXT = 16,      // External reset
            RESET_REASON_WDT = 32,      // Watch dog timer
            RESET_REASON_SYST = 64,      // System Reset
        }

        /// <summary>
        /// Entries count up from 0 for IN_BOOT_PSTATE to 6 for PROBE_OK_PSTATE; the ProductionState
        /// member and the production-state arguments of the Make methods carry these numbers.
        /// </summary>
        public enum EProductionState : short
        {
            IN_BOOT_PSTATE,
            IN_APP_NOT_INITIALIZED_PSTATE,
            HARDWARE_TEST_OK_PSTATE,
            INIT_CONFIG_OK_PSTATE,
            CALIBRATED_PSTATE,
            BURNTIN_PSTATE,
            PROBE_OK_PSTATE,
        };

        /// <summary>
        /// Treats bits 16 to 23, 8 to 15 and 0 to 7 as major, minor and bugfix and prints each as
        /// two hex digits; 0x00010203 gives "01.02.03", and anything in the top byte is dropped by
        /// the modulo.
        /// </summary>
        public static string UInt32ToVersion(UInt32 Version)
        {
            UInt32 Major = (Version / 0x00010000) % 256;
            UInt32 Minor = (Version / 0x00000100) % 256;
            UInt32 Bugfix = (Version / 0x00000001) % 256;

            return Major.ToString("X2") + "." + Minor.ToString("X2") + "." + Bugfix.ToString("X2");
        }

        //
        // EZMessage fields (members)
        //
        public EZMsg.TErrorCode ErrorCode = TErrorCode.UNDEFINED_ERROR;
        /// <summary>
        /// Text fields start as empty strings after InitVars, so an empty value means the field was
        /// absent or had no characters.
        /// </summary>
        public string OEMName;
        public UInt32 FWVersion;
        public string SerialNumber;
        /// <summary>
        /// ProcessMsg replaces this array with one sized to the bytes GetHex decoded; an F_UUID
        /// marker with no data gives a zero-length array.
        /// </summary>
        public byte[] UUID = new byte[1];
        /// <summary>
        /// CheckMsg stores the raw address digits here, which include the device type digit (121
        /// for address 12, type 1), while ProcessMsg stores the address after dividing by ten (12).
        /// </summary>
        public UInt32 Addr;
        public UInt32 ProtocolVersion;
        public UInt32 DeviceType;
        //Reading values:
        //  Product
        public UInt32 ProductLevel;
        public UInt32 ProductTimer;
        public UInt32 ProductWidth;
        public UInt32 ProductVolume;
        public UInt32 ProductOffset;
        //  Water
        public UInt32 WaterLevel;
        public UInt32 WaterTimer;
        public UInt32 WaterWidth;
        public UInt32 WaterVolume;
        public UInt32 WaterOffset;
        //  Status
        public UInt32 DeviceStatus;
        public UInt32 ProductTemp;
        public UInt32 uProcessadorTemp;

        public UInt32 ReadRate;
        public UInt32 UnitsType;
        public UInt32 TankCapacity;
        public UInt32 TankType;
        public UInt32 PulseVelocity;
        public UInt32 ProbeLength;
        public UInt32 TankDiameter;
        public UInt32 HasWaterFloat;   //0 = No; 1 = yes
        public UInt32 PulserVoltage;
        public UInt32 InputVoltage;
        public UInt32 RefDACmV;        //fractional part of the Reference (0...9999)
        public UInt32 curRefDACmV;     //whole part of the Reference
        
        public UInt32 FilterDepth;
        public UInt32 ProbeTop01mm;
        public UInt32 ProbeBottom01mm;
        public UInt32 ProbeTopTimer;
        public UInt32 ProbeBottomTimer;
        public UInt32 PWMChargeTimeMS;
        public UInt32 PWMPeriodCycles;
        public UInt32 PWMDutyCycles;
        public UInt32 PulseWidthUS;
        public UInt32 ResetReason;
        public UInt32 PulserInterrupts;
        public UInt32 ProductionState;
        public UInt32 VRefSlope;       // fractional part of slope (0...9999)
        public UInt32 curVRefSlope;    // whole part of slope
        public UInt32 BTVersion;
        public UInt32 BTCrc;
        public UInt32 BTStatus;
        public UInt32 BTPageNumber;
        /// <summary>
        /// Starts at 64 bytes, but InitVars shrinks it to zero and GetHex resizes it to the
        /// received page length, up to 256 bytes.
        /// </summary>
        public byte[] BTHexPage = new byte[64];
        /// <summary>
        /// Set only from a non-zero B_ERROR_CODE value; a reported zero and an absent field both
        /// leave UNDEFINED_ERROR.
        /// </summary>
        public EZMsg.TErrorCode BTErrorCode;
        public EZMsg.TErrorCode FTErrorCode;
        /// <summary>
        /// Added as the last decimal digit of every non-zero address InitMsg writes; InitVars does
        /// not reset it, so it keeps its value across messages.
        /// </summary>
        public UInt32 CurrentDeviceType;

        //
        // Constructors
        //
        public EZMsg()
        {
            // The buffer is allocated once at MaxBuff words and reused by every build and parse;
            // InitVars then sets each decoded member to its not-received value.
            _bytesIn = 0;
            _len = 0;
            _pos = 0;
            _buff = new UInt16[MaxBuff];
            InitVars();
        }
        //
        // Public methods
        //
        public void ZeroMsg()
        {
            // Unlike ClearMsg, this also resets every decoded member to its not-received value, so
            // it suits starting over both on the wire and in the results.
            InitVars();

            _len = 0;
            _pos = 0;
            _msgLen = 0;
            _bytesIn = 0;
        }

        public void ClearMsg()
        {
            // Empties the buffer and its counters while leaving all decoded members as they are,
            // so values from the last ProcessMsg stay readable.
            _len = 0;
            _msgLen = 0;
            _pos = 0;
            _bytesIn = 0;
        }

        //
        // Removes message from buffer 
        // 
        public void RemoveMsg()
        {
            // Drops the first _msgLen words, the frame CheckMsg found, and shifts the rest down so
            // a following partial frame is kept; with _len 30 and _msgLen 20, ten words move to
            // the front and _bytesIn falls by 40.
            if (_msgLen < _len)
            {
                _len -= _msgLen;
                for (int i = 0; i < _len; i++)
                {
                    _buff[i] = _buff[i + _msgLen];
                }
                _bytesIn -= (UInt16)(_msgLen * 2);
            }
            else
            {
                _len = 0;
                _bytesIn = 0;
            }
            _pos = 0;
            _msgLen = 0;
        }
        //
        // Append raw bytes to the buffer
        //
        public Boolean RxBytes(ref Byte[] RxBuff, int len)
        {
            // Each protocol byte arrives as two raw bytes, so _bytesIn counts raw bytes and
            // decides which half of the current word a byte fills; when the buffer is full the
            // method returns false and the rest of RxBuff is not stored.
            for (int i = 0; i < len; i++)
            {
                if (_len >= MaxBuff)
                    return false;

                // An even count starts a new word with the low byte, and an odd count adds the
                // high byte and advances _len; the raw bytes 0x55 then 0xDD make the word 0xDD55,
                // which GetByte decodes to 0xA0. An odd final byte waits in the word for its
                // partner from the next call.
                if (_bytesIn % 2 == 0)
                    _buff[_len] = RxBuff[i];
                else
                    _buff[_len++] += (UInt16)(RxBuff[i] << 8);
                _bytesIn++;
            }
            return true;
        }
        //
        // Return current buffer size
        //
        public UInt16 Length()
        {
            // Counts words, which equal protocol bytes; the raw byte count is twice this.
            return _len;
        }
        //
        // uncoded string
        //
        public override String ToString()
        {
            // Decodes every buffered word to its byte and turns each into a character, so markers
            // show as characters above 0x9F and an undecodable word shows as character 0xFF.
            String sMsg = "";
            for (int i = 0; i < _len; i++)
            {
                char cByte = (char)GetByte(i);
                sMsg += cByte.ToString();
            }
            return sMsg;
        }
        //
        // buffer access
        //
        public UInt16[] Buff()
        {
            // Returns the buffer array itself, so changes the caller makes are seen by this
            // object; only the first Length() words hold message content.
            return _buff;
        }
        //
        // Set lengths after rxing msg from server
        //
        public void SetLengths()
        {
            // Marks the whole buffer as one complete frame so DebugStr and RemoveMsg work on it
            // without CheckMsg; _bytesIn is set to two raw bytes per word.
            _msgLen = _len;
            _bytesIn = (UInt16)(_len * 2);
        }
        //
        // message debug string
        // 
        public String DebugStr(Boolean RawData, Boolean HexData)
        {
            String sMsg;

            // Output covers only _msgLen words, so it prints "0:{ }" until CheckMsg or SetLengths
            // has set a frame length.
            sMsg = _msgLen.ToString() + ":{ ";

            TFieldType ft = TFieldType.UNKNOWN_FTYPE;
            Boolean SDone = false;

            for (int i = 0; i < _msgLen && (SDone == false); i++)
            {
                // HexData dumps each word as its two raw bytes, low then high, the order RxBytes
                // assembles them in; the word 0xDD55 prints "0x55 0xDD ". This mode never looks
                // for M_ETX, so it runs over all _msgLen words.
                if (HexData)
                {
                    sMsg += "0x" + NibbleToChar(_buff[i] >> 4) + NibbleToChar(_buff[i]) + " ";
                    sMsg += "0x" + NibbleToChar(_buff[i] >> 12) + NibbleToChar(_buff[i] >> 8) + " ";
                }
                else if (RawData)
                {
                    // RawData prints each decoded protocol byte in hex without naming markers.
                    sMsg += "0x" + NibbleToChar(GetByte(i) >> 4) + NibbleToChar(GetByte(i)) + " ";
                }
                else
                {
                    // Otherwise each byte is read as a marker: a known marker prints its label and
                    // sets the field type used for the data bytes that follow it, and M_ETX ends
                    // the dump.
                    switch ((TProtocolMarker)GetByte(i))
                    {
                        //READING marker values
                        case TProtocolMarker.F_PROTOCOL_VERSION:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Proto Ver] ";
                            break;
                        case TProtocolMarker.F_TYPE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Device Type] ";
                            break;
                        case TProtocolMarker.F_OEM:
                            ft = TFieldType.ASCII_FTYPE;
                            sMsg += "[OEM] ";
                            break;
                        case TProtocolMarker.F_VERSION:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[FW Version] ";
                            break;
                        case TProtocolMarker.F_DO_READING:
                            ft = TFieldType.UNKNOWN_FTYPE;
                            sMsg += "[Do Reading] ";
                            break;
                        case TProtocolMarker.F_PROD_LEVEL:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod Level] ";
                            break;
                        case TProtocolMarker.F_PROD_LEVEL_OFFSET:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod offset] ";
                            break;
                        case TProtocolMarker.F_PRODUCT_TIMER:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod timer] ";
                            break;
                        case TProtocolMarker.F_PRODUCT_WIDTH:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod width] ";
                            break;
                        case TProtocolMarker.F_PROD_VOLUME:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod Volume] ";
                            break;
                        case TProtocolMarker.F_WATER_LEVEL:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Water Level] ";
                            break;
                        case TProtocolMarker.F_WATER_LEVEL_OFFSET:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Water offset] ";
                            break;
                        case TProtocolMarker.F_WATER_TIMER:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Water timer] ";
                            break;
                        case TProtocolMarker.F_WATER_WIDTH:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Water Width] ";
                            break;
                        case TProtocolMarker.F_WATER_VOLUME:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Water Volume] ";
                            break;
                        case TProtocolMarker.F_STATUS:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Device Status] ";
                            break;
                        case TProtocolMarker.F_PROD_TEMP:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod temp] ";
                            break;
                        case TProtocolMarker.F_UMC_TEMP:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[uProc temp] ";
                            break;
                        case TProtocolMarker.F_ERROR_CODE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Error Code] ";
                            break;
                        case TProtocolMarker.F_SERIAL_NUMBER:
                            ft = TFieldType.ASCII_FTYPE;
                            sMsg += "[Serial #] ";
                            break;
                        case TProtocolMarker.F_UUID:
                            ft = TFieldType.HEX_FTYPE;
                            sMsg += "[UUID] ";
                            break;
                        case TProtocolMarker.F_READ_RATE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Read Rate] ";
                            break;
                        case TProtocolMarker.F_GOTO_BOOT:
                            ft = TFieldType.UNKNOWN_FTYPE;
                            sMsg += "[Goto Boot] ";
                            break;
                        case TProtocolMarker.F_UNITS_TYPE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Units] ";
                            break;
                        case TProtocolMarker.F_TANK_CAPACITY:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Capacity] ";
                            break;
                        case TProtocolMarker.F_TANK_TYPE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Tank Type] ";
                            break;
                        case TProtocolMarker.F_TANK_DIAMETER:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Tank Height] ";
                            break;
                        case TProtocolMarker.F_PULSE_VELOCITY:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Pulse Velocity] ";
                            break;
                        case TProtocolMarker.F_CALIBRATION_K:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Calibration] ";
                            break;
                        case TProtocolMarker.F_PROBE_LENGTH:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Length] ";
                            break;
                        case TProtocolMarker.F_HAS_WATER_FLOAT:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Has Water Float] ";
                            break;
                        case TProtocolMarker.F_STEPUP_VOLTAGE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Step-up V] ";
                            break;
                        case TProtocolMarker.F_INPUT_VOLTAGE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Input V] ";
                            break;
                        case TProtocolMarker.F_DAC_REF:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[DAC Reference] ";
                            break;
                        case TProtocolMarker.F_FILTER_DEPTH:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Filter Depth] ";
                            break;
                        case TProtocolMarker.F_SET_PROBE_TOP:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Probe top] ";
                            break;
                        case TProtocolMarker.F_SET_BOTTOM_PRODUCT:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Probe bottom prod] ";
                            break;
                        case TProtocolMarker.F_SET_BOTTOM_WATER:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Probe bottom water] ";
                            break;
                        case TProtocolMarker.F_PWM_CHARGE_MS:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Charge time] ";
                            break;
                        case TProtocolMarker.F_PWM_PERIOD_CYC:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[PWM period] ";
                            break;
                        case TProtocolMarker.F_PWM_DUTY_CYC:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[PWM duty] ";
                            break;
                        case TProtocolMarker.F_PULSE_WIDTH_US:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Pulse width us] ";
                            break;
                        case TProtocolMarker.F_VREF_SLOPE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[VRef slope] ";
                            break;
                        case TProtocolMarker.F_BOOT_REASON:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot reason] ";
                            break;
                        case TProtocolMarker.F_PULSER_INTS:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Pulser ints] ";
                            break;
                        case TProtocolMarker.F_PRODUCTION_STATE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Prod state] ";
                            break;

                        //BOOTLOADER marker values
                        case TProtocolMarker.B_VERSION:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot Version] ";
                            break;
                        case TProtocolMarker.B_CRC:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot CRC] ";
                            break;
                        case TProtocolMarker.B_STATUS:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot Status] ";
                            break;
                        case TProtocolMarker.B_PAGE_NUMBER:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot Page #] ";
                            break;
                        case TProtocolMarker.B_ERASE_PAGE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot Erase Page] ";
                            break;
                        case TProtocolMarker.B_READ_PAGE:
                            ft = TFieldType.HEX_FTYPE;
                            sMsg += "[Boot Read Page] ";
                            break;
                        case TProtocolMarker.B_WRITE_PAGE:
                            ft = TFieldType.HEX_FTYPE;
                            sMsg += "[Boot Write Page] ";
                            break;
                        case TProtocolMarker.B_VERIFY_PAGE:
                            ft = TFieldType.HEX_FTYPE;
                            sMsg += "[Boot Verify Page] ";
                            break;
                        case TProtocolMarker.B_ERROR_CODE:
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[Boot Error Code] ";
                            break;

                        case TProtocolMarker.B_RESET:
                            ft = TFieldType.UNKNOWN_FTYPE;
                            sMsg += "[Boot Reset] ";
                            break;
                        case TProtocolMarker.B_JUMP_APP:
                            ft = TFieldType.UNKNOWN_FTYPE;
                            sMsg += "[Boot jump to app] ";
                            break;

                        //MSG ID markers
                        case TProtocolMarker.M_STX:      //Message begin
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[STX] ";
                            break;
                        case TProtocolMarker.M_CRC:         //CRC for the message
                            ft = TFieldType.BCD_FTYPE;
                            sMsg += "[CRC] ";
                            break;
                        case TProtocolMarker.M_ETX:      //Message end
                            SDone = true;
                            ft = TFieldType.UNKNOWN_FTYPE;
                            sMsg += "[ETX] ";
                            break;
                        case TProtocolMarker.M_MULT:      //Multiple range indicator
                            // M_MULT is followed by a run count, which is printed; the repeated
                            // byte after it is printed by the next pass of the loop.
                            i++;
                            byte b = GetByte(i);
                            sMsg += "( " + b.ToString() + " * )";
                            break;

                        //
                        // This is to put the data bytes that pre-pended by 0xA0 
                        //
                        case TProtocolMarker.M_PACK:
                            // M_PACK escapes a data byte of 0xA0 or more: the next byte is stored
                            // 0xA0 lower, so adding 0xA0 back prints the value that was sent, such
                            // as 0x5F showing as 0xFF.
                            i++;
                            sMsg += Byte2Res(ft, (byte)(GetByte(i) + 0xA0));
                            break;

                        default:
                            // Plain data bytes are formatted by the type of the most recent field
                            // marker; before any field that is the STX type, so the address prints
                            // as BCD digits.
                            sMsg += Byte2Res(ft, GetByte(i));
                            break;
                    }
                }

            }
            sMsg += "}\n";

            return sMsg;
        }
        //
        // Prepare Messages
        //
        public Boolean InitMsg(UInt32 Addr)
        {
            // Resets the decoded members and empties the buffer before the start marker goes in,
            // so any received bytes still buffered are lost.
            InitVars();
            _len = 0;
            _pos = 0;
            // A non-zero address becomes Addr * 10 + CurrentDeviceType, so address 12 with type 1
            // is written as BCD bytes 0x01 0x21; address 0 is written as the single byte 0x00 with
            // no type digit. AppendBCD returns the number of data bytes, so success means a count
            // above zero.
            return (AppendBCD(TProtocolMarker.M_STX, (Addr == 0 ? 0 : Addr * 10 + CurrentDeviceType)) > 0);
        }

        public Boolean FinishMsg()
        {
            UInt32 iCRC;

            // The CRC must be taken before M_CRC is appended, because CalculateCRC covers
            // everything from the address up to the first M_CRC or M_ETX; the CRC digits and ETX
            // then close the frame. Any append that hits the MaxBuff limit makes this return
            // false.
            iCRC = CalculateCRC();
            if (AppendBCD(TProtocolMarker.M_CRC, iCRC) < 0)
                return false;
            if (!AppendMarker(TProtocolMarker.M_ETX))
                return false;

            return true;
        }

        /// <summary>
        /// Appends bare markers with no value after them, unlike the Set messages, which follow
        /// each marker with BCD digits; any marker that no longer fits in the buffer makes the
        /// method return false.
        /// </summary>
        public Boolean MakePollVersionMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_PROTOCOL_VERSION))
                return false;
            if (!AppendMarker(TProtocolMarker.F_VERSION))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SERIAL_NUMBER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_OEM))
                return false;
            if (!AppendMarker(TProtocolMarker.F_UUID))
                return false;
            if (!AppendMarker(TProtocolMarker.F_TYPE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCTION_STATE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROBE_LENGTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SET_PROBE_TOP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SET_BOTTOM_PRODUCT))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL))
                return false;
            return FinishMsg();
        }

        public Boolean MakeValidationPollMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_VERSION))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SERIAL_NUMBER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_TEMP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_UMC_TEMP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_DAC_REF))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STEPUP_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_INPUT_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SET_PROBE_TOP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SET_BOTTOM_WATER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSE_VELOCITY))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROBE_LENGTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_TANK_DIAMETER))
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// The mark value follows the marker as BCD digits, with zero sent as one 0x00 byte.
        /// </summary>
        public Boolean MakeSetTopMarkPoll(UInt32 Addr, UInt32 ProbeTopMark)
        {
            InitMsg(Addr);
            if (AppendBCD(TProtocolMarker.F_SET_PROBE_TOP, ProbeTopMark) < 0)
                return false;
            return FinishMsg();
        }

        public Boolean MakeSetBottomMarkPoll(UInt32 Addr, UInt32 ProbeBottomMark)
        {
            InitMsg(Addr);
            if (AppendBCD(TProtocolMarker.F_SET_BOTTOM_PRODUCT, ProbeBottomMark) < 0)
                return false;
            return FinishMsg();
        }

        public Boolean MakeSetBottomMarkWaterPoll(UInt32 Addr, UInt32 ProbeBottomMark)
        {
            InitMsg(Addr);
            if (AppendBCD(TProtocolMarker.F_SET_BOTTOM_WATER, ProbeBottomMark) < 0)
                return false;
            return FinishMsg();
        }

        public Boolean MakeGetProbeMarksPoll(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_SET_PROBE_TOP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_SET_BOTTOM_PRODUCT))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSER_INTS))
                return false;
            return FinishMsg();
        }

        public Boolean MakeGetDACRefMsg(UInt32 Addr)
        {

            InitMsg(Addr);
            // Reading DACRef 
            if (!AppendMarker(TProtocolMarker.F_DAC_REF))
                return false;
            if (!AppendMarker(TProtocolMarker.F_VREF_SLOPE))
                return false;

            // Reading Pulse Width
            if (!AppendMarker(TProtocolMarker.F_PULSE_WIDTH_US))
                return false;
            // Reading PWMperiod  
            if (!AppendMarker(TProtocolMarker.F_PWM_PERIOD_CYC))
                return false;
            // Reading PWMduty 
            if (!AppendMarker(TProtocolMarker.F_PWM_DUTY_CYC))
                return false;

            //  Reading PWM charge time 
            if (!AppendMarker(TProtocolMarker.F_PWM_CHARGE_MS))
                return false;

            // Reading Pulser Voltage and input voltage
            if (!AppendMarker(TProtocolMarker.F_STEPUP_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_INPUT_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSE_VELOCITY))
                return false;

            if (!AppendMarker(TProtocolMarker.F_PULSER_INTS))
                return false;

            return FinishMsg();
        }

        /// <summary>
        /// Values are sent exactly as given; ProcessMsg splits received F_DAC_REF and F_VREF_SLOPE
        /// values into whole and fractional parts by dividing by 10000, but nothing here does the
        /// reverse.
        /// </summary>
        public Boolean MakeSetDACRefMsg(UInt32 Addr, UInt32 DACRef, UInt32 VRefSlope,
                                        UInt32 PWMPeriod, UInt32 PWMDuty, UInt32 PWMChargeMs, UInt32 PulseWidthUs)
        {

            InitMsg(Addr);

            // DAC Reference
            if (AppendBCD(TProtocolMarker.F_DAC_REF, DACRef) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_VREF_SLOPE, VRefSlope) < 0)
                return false;

            //*** Set the Pulse Width ***
            if (AppendBCD(TProtocolMarker.F_PULSE_WIDTH_US, PulseWidthUs) < 0)
                return false;

            // Setting the PWM
            if (AppendBCD(TProtocolMarker.F_PWM_PERIOD_CYC, PWMPeriod) < 0)
                return false;
            // Setting the PWM duty cycle
            if (AppendBCD(TProtocolMarker.F_PWM_DUTY_CYC, PWMDuty) < 0)
                return false;
            // Setting the PWM charge time
            if (AppendBCD(TProtocolMarker.F_PWM_CHARGE_MS, PWMChargeMs) < 0)
                return false;

            return FinishMsg();
        }

        /// <summary>
        /// Uses address 0 and carries the target as a serial-number string built from Addr instead.
        /// </summary>
        public Boolean MakeSetConfigPoll(UInt32 Addr, UInt32 UnitsType, UInt32 TankType, UInt32 ProbeLength,
                                         UInt32 TankCapacity, Int32 ProductOffset, Int32 WaterOffset, Int32 ProductionState)
        {
            InitMsg(0);
            // The number splits into four zero-padded digits and two more, so Addr 123456 gives
            // "EP1234/56" and Addr 5 gives "EP0000/05"; a quotient above 9999 prints all of its
            // digits.
            String sSerial = "EP" + (Addr / 100).ToString("D4") + "/" + (Addr % 100).ToString("D2");
            if (AppendStr(TProtocolMarker.F_SERIAL_NUMBER, sSerial) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_UNITS_TYPE, UnitsType) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_TANK_TYPE, TankType) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PROBE_LENGTH, ProbeLength) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_TANK_CAPACITY, TankCapacity) < 0)
                return false;
            // Negative offsets are cast to their two's-complement UInt32 value before BCD
            // encoding, so -5 goes out as the ten digits of 4294967291.
            if (AppendBCD(TProtocolMarker.F_PROD_LEVEL_OFFSET, (UInt32)ProductOffset) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_WATER_LEVEL_OFFSET, (UInt32)WaterOffset) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PRODUCTION_STATE, (UInt32)ProductionState) < 0)
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// Same serial layout as the probe messages but with the "ES" prefix, so 4207 gives
        /// "ES0042/07".
        /// </summary>
        public Boolean MakeInitSensorPoll(UInt32 SerialNo)
        {
            InitMsg(0);
            String sSerial = "ES" + (SerialNo / 100).ToString("D4") + "/" + (SerialNo % 100).ToString("D2");
            if (AppendStr(TProtocolMarker.F_SERIAL_NUMBER, sSerial) < 0)
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// Sends the full initial setup in one frame to address 0: serial string, tank and probe
        /// configuration, offsets, DAC and PWM settings, production state and read rate, in that
        /// order. All of it plus the framing must fit in MaxBuff words, or an append fails and the
        /// method returns false.
        /// </summary>
        public Boolean MakeInitProbePoll(UInt32 SerialNo, UInt32 UnitsType, UInt32 TankType, UInt32 ProbeLength,
                                         UInt32 TankCapacity, Int32 ProductOffset, Int32 WaterOffset, Int32 ProductionState,
                                         UInt32 PWMPeriod, UInt32 PWMDuty, UInt32 PWMChargeMs, UInt32 DACRef,
                                         UInt32 VRefSlope, UInt32 PulseWidthUs, UInt32 ReadRate)
        {
            InitMsg(0);
            String sSerial = "EP" + (SerialNo / 100).ToString("D4") + "/" + (SerialNo % 100).ToString("D2");
            if (AppendStr(TProtocolMarker.F_SERIAL_NUMBER, sSerial) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_UNITS_TYPE, UnitsType) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_TANK_TYPE, TankType) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PROBE_LENGTH, ProbeLength) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_TANK_CAPACITY, TankCapacity) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PROD_LEVEL_OFFSET, (UInt32)ProductOffset) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_WATER_LEVEL_OFFSET, (UInt32)WaterOffset) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_DAC_REF, DACRef) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_VREF_SLOPE, VRefSlope) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PULSE_WIDTH_US, PulseWidthUs) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PWM_PERIOD_CYC, PWMPeriod) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PWM_DUTY_CYC, PWMDuty) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PWM_CHARGE_MS, PWMChargeMs) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_PRODUCTION_STATE, (UInt32)ProductionState) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.F_READ_RATE, ReadRate) < 0)
                return false;
            return FinishMsg();
        }

        public Boolean MakeDiagPollMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_TEMP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_INPUT_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STEPUP_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSER_INTS))
                return false;
            return FinishMsg();
        }

        public Boolean MakeDACRefPollMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (!AppendMarker(TProtocolMarker.F_DAC_REF))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STEPUP_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSER_INTS))
                return false;
            return FinishMsg();
        }

        public Boolean MakeStatusPollMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCT_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_TEMP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_WIDTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_TIMER))
                return false;
            if (!AppendMarker(TProtocolMarker.F_UMC_TEMP))
                return false;
            if (!AppendMarker(TProtocolMarker.F_INPUT_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STEPUP_VOLTAGE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PULSER_INTS))
                return false;
            return FinishMsg();
        }

        public Boolean MakeGetConfigMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_TANK_CAPACITY))
                return false;
            if (!AppendMarker(TProtocolMarker.F_TANK_TYPE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_UNITS_TYPE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROBE_LENGTH))
                return false;
            if (!AppendMarker(TProtocolMarker.F_WATER_LEVEL_OFFSET))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PROD_LEVEL_OFFSET))
                return false;
            if (!AppendMarker(TProtocolMarker.F_PRODUCTION_STATE))
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// Asks for protocol version, boot loader version, device type and status; the replies land
        /// in ProtocolVersion, BTVersion, DeviceType and DeviceStatus.
        /// </summary>
        public Boolean MakePollBTVersionMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_PROTOCOL_VERSION))
                return false;
            if (!AppendMarker(TProtocolMarker.B_VERSION))
                return false;
            if (!AppendMarker(TProtocolMarker.F_TYPE))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            return FinishMsg();
        }

        public Boolean MakeGotoBootMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_GOTO_BOOT))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// Sends the B_RESET marker together with a status request.
        /// </summary>
        public Boolean MakeGotoAppMsg(UInt32 Addr)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.B_RESET))
                return false;
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            return FinishMsg();
        }

        /// <summary>
        /// The page number is sent as BCD and B_READ_PAGE goes bare; ProcessMsg decodes the page
        /// returned under B_READ_PAGE into BTHexPage.
        /// </summary>
        public Boolean MakeReadFlashMsg(UInt32 Addr, UInt32 PageNumber)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (AppendBCD(TProtocolMarker.B_PAGE_NUMBER, PageNumber) < 0)
                return false;
            if (!AppendMarker(TProtocolMarker.B_READ_PAGE))
                return false;

            return FinishMsg();
        }

        /// <summary>
        /// The page goes out run-length coded by AppendHex, and every byte of 0xA0 or more takes
        /// two words, so the page and framing together must fit in MaxBuff (127) words or the
        /// method returns false.
        /// </summary>
        public Boolean MakeWriteFlashMsg(UInt32 Addr, UInt32 PageNumber, ref Byte[] PageBuff)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (AppendBCD(TProtocolMarker.B_PAGE_NUMBER, PageNumber) < 0)
                return false;
            if (AppendHex(TProtocolMarker.B_WRITE_PAGE, ref PageBuff) < 0)
                return false;

            return FinishMsg();
        }

        public Boolean MakeSetCRCMsg(UInt32 Addr, UInt32 PageNumber, UInt32 CRC)
        {
            InitMsg(Addr);
            if (!AppendMarker(TProtocolMarker.F_STATUS))
                return false;
            if (AppendBCD(TProtocolMarker.B_PAGE_NUMBER, PageNumber) < 0)
                return false;
            if (AppendBCD(TProtocolMarker.B_CRC, CRC) < 0)
                return false;

            return FinishMsg();
        }

        /// <summary>
        /// Call after adding received bytes: this discards leading noise, waits for a full frame,
        /// checks its CRC and reads its address, leaving the frame at the start of the buffer with
        /// _msgLen set for ProcessMsg and RemoveMsg.
        /// </summary>
        public TMsgState CheckMsg()
        {
            // An empty buffer, or a length outside what the buffer can hold, is treated as having
            // nothing to parse and reset.
            if (_len < 1 || _len > MaxBuff)
            {
                _len = 0;
                return TMsgState.IDLE_MSG_STATE;
            }
            //
            // Find begin marker
            //
            _pos = 0;
            // Bytes before the first M_STX are noise; if no start marker is present at all,
            // everything buffered is dropped.
            while (_pos < _len && GetByte(_pos) != (byte)TProtocolMarker.M_STX)
            {
                _pos++;
            }
            if (_pos >= _len)
            {
                _len = 0;
                return TMsgState.IDLE_MSG_STATE;
            }

            //
            // move to the front of the buffer, if necessary
            //
            if (_pos > 0)
            {
                // Shifts the frame so its M_STX sits at index 0, which CalculateCRC and ProcessMsg
                // expect.
                _len -= _pos;
                for (int i = 0; i < _len; i++)
                {
                    _buff[i] = _buff[i + _pos];
                }
            }
            //
            // Find end marker
            //
            _pos = 1;
            // The search starts at 1 to step past STX and uses the first M_ETX as the end of the
            // frame.
            while (_pos < _len && GetByte(_pos) != (byte)TProtocolMarker.M_ETX)
            {
                _pos++;
            }
            if (_pos >= _len)
            {
                // No end marker yet, so the buffer is kept as is and the caller should add more
                // bytes and check again.
                return TMsgState.RXING_MSG_STATE;
            }
            else
            {
                // The frame length includes the ETX byte, so an ETX at index 9 gives _msgLen 10.
                _msgLen = (UInt16)(_pos + 1);
            }
            //
            // Find CRC sum
            //
            _pos = 1;
            // The CRC marker must come before the end marker; a frame that reaches M_ETX first is
            // rejected as badly formed and the buffer emptied.
            while (_pos < _len && GetByte(_pos) != (byte)TProtocolMarker.M_CRC && GetByte(_pos) != (byte)TProtocolMarker.M_ETX)
            {
                _pos++;
            }
            if (_pos >= _len || GetByte(_pos) != (byte)TProtocolMarker.M_CRC)
            {
                _len = 0;
                return TMsgState.BAD_FORMAT_MSG_STATE;
            }
            _pos++;
            UInt32 iCRC = 0;
            // M_CRC must be followed by at least one valid BCD byte; a bare marker or a bad digit
            // rejects the frame.
            if (GetBCD(ref iCRC) <= 0)
            {
                _len = 0;
                return TMsgState.BAD_FORMAT_MSG_STATE;
            }
            // CalculateCRC recomputes over the bytes between STX and M_CRC and moves _pos, which
            // is why the address read below resets it first.
            if (CalculateCRC() != iCRC)
            {
                _len = 0;
                return TMsgState.BAD_CRC_MSG_STATE;
            }
            //
            // Move pointer to address, and save it
            //
            _pos = 1;
            // Addr keeps the raw digits here, including the trailing device type digit; ProcessMsg
            // later stores the address without it.
            if (GetBCD(ref Addr) <= 0)
            {
                _len = 0;
                return TMsgState.BAD_FORMAT_MSG_STATE;
            }

            return TMsgState.GOOD_MSG_STATE;
        }
        //
        // Process incoming EZMsg
        //
        public Int16 ProcessMsg()
        {
            // Every decoded member is reset first, so any field the reply does not carry reads as
            // 0xFFFFFFFF, or empty for strings and arrays. This relies on CheckMsg having placed
            // the frame at index 0 and set _msgLen.
            InitVars();

            _pos = 1;   // skip START marker

            // Read the device Address
            if (GetBCD(ref Addr) <= 0)
            {
                return -3;
            }
            // Drops the device type digit from the address, so raw digits 121 become address 12. A
            // missing address returns -3 before any field is read.
            Addr /= 10;

            Boolean Done = false;

            // Each pass reads one marker and lets its case consume the data bytes after it; the
            // loop ends at M_ETX or at the frame length.
            while (_pos < _msgLen && (Done == false))
            {
                TProtocolMarker ThisChar = (TProtocolMarker)GetNextByte();
                switch (ThisChar)
                {
                    //
                    // EZDevice fields
                    //
                    case TProtocolMarker.F_PROTOCOL_VERSION:
                        // Readers return a negative value only for a bad digit or for reading past
                        // the buffer; a marker with no data returns 0, leaves the member at
                        // 0xFFFFFFFF and records no error.
                        if (GetBCD(ref ProtocolVersion) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_TYPE:
                        if (GetBCD(ref DeviceType) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_OEM:
                        if (GetStr(ref OEMName) < 0)
                            ErrorCode = TErrorCode.ASCII_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_VERSION:
                        if (GetBCD(ref FWVersion) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_DO_READING:
                        // This marker carries nothing to decode, so it only records
                        // UNSUPPORTED_FIELD_ERROR and moves on to the next byte.
                        ErrorCode = TErrorCode.UNSUPPORTED_FIELD_ERROR;
                        break;
                    case TProtocolMarker.F_PROD_LEVEL:
                        if (GetBCD(ref ProductLevel) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PROD_LEVEL_OFFSET:
                        if (GetBCD(ref ProductOffset) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PRODUCT_TIMER:
                        if (GetBCD(ref ProductTimer) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PRODUCT_WIDTH:
                        if (GetBCD(ref ProductWidth) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PROD_VOLUME:
                        if (GetBCD(ref ProductVolume) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_WATER_LEVEL:
                        if (GetBCD(ref WaterLevel) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_WATER_LEVEL_OFFSET:
                        if (GetBCD(ref WaterOffset) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_WATER_TIMER:
                        if (GetBCD(ref WaterTimer) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_WATER_WIDTH:
                        if (GetBCD(ref WaterWidth) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_WATER_VOLUME:
                        if (GetBCD(ref WaterVolume) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_STATUS:
                        if (GetBCD(ref DeviceStatus) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PROD_TEMP:
                        if (GetBCD(ref ProductTemp) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_UMC_TEMP:
                        if (GetBCD(ref uProcessadorTemp) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;

                    case TProtocolMarker.F_SERIAL_NUMBER:
                        if (GetStr(ref SerialNumber) < 0)
                            ErrorCode = TErrorCode.ASCII_FORMAT_ERROR;
                        break;

                    // The UUID array is resized to the number of bytes GetHex decoded, so its
                    // length reflects what the device sent.
                    case TProtocolMarker.F_UUID:
                        if (GetHex(ref UUID) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_READ_RATE:
                        if (GetBCD(ref ReadRate) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_GOTO_BOOT:
                        ErrorCode = TErrorCode.UNSUPPORTED_FIELD_ERROR;
                        break;
                    case TProtocolMarker.F_UNITS_TYPE:
                        if (GetBCD(ref UnitsType) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_TANK_CAPACITY:
                        if (GetBCD(ref TankCapacity) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_TANK_TYPE:
                        if (GetBCD(ref TankType) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_TANK_DIAMETER:
                        if (GetBCD(ref TankDiameter) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PULSE_VELOCITY:
                        if (GetBCD(ref PulseVelocity) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PROBE_LENGTH:
                        if (GetBCD(ref ProbeLength) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_HAS_WATER_FLOAT:
                        if (GetBCD(ref HasWaterFloat) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_STEPUP_VOLTAGE:
                        if (GetBCD(ref PulserVoltage) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_INPUT_VOLTAGE:
                        if (GetBCD(ref InputVoltage) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_DAC_REF:
                        if (GetBCD(ref RefDACmV) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        // Split the value into its whole and fractional parts, when it was received
                        if (RefDACmV != 0xFFFFFFFF)
                        {
                            // A received 12345678 splits into curRefDACmV 1234 and RefDACmV 5678,
                            // matching the fields' whole and fractional parts; the check skips the
                            // split when no value arrived.
                            curRefDACmV = RefDACmV / 10000;
                            RefDACmV %= 10000;
                        }
                        break;
                    case TProtocolMarker.F_FILTER_DEPTH:
                        if (GetBCD(ref FilterDepth) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_SET_PROBE_TOP:
                        if (GetBCD(ref ProbeTop01mm) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    // Both bottom-mark markers land in ProbeBottom01mm, so if a reply carries
                    // both, the later one wins.
                    case TProtocolMarker.F_SET_BOTTOM_PRODUCT:
                    case TProtocolMarker.F_SET_BOTTOM_WATER:
                        if (GetBCD(ref ProbeBottom01mm) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PWM_CHARGE_MS:
                        if (GetBCD(ref PWMChargeTimeMS) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PWM_PERIOD_CYC:
                        if (GetBCD(ref PWMPeriodCycles) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PWM_DUTY_CYC:
                        if (GetBCD(ref PWMDutyCycles) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PULSE_WIDTH_US:
                        if (GetBCD(ref PulseWidthUS) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_VREF_SLOPE:
                        if (GetBCD(ref VRefSlope) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        // Split the slope into its whole and fractional parts, when it was received
                        if (VRefSlope != 0xFFFFFFFF)
                        {
                            curVRefSlope = VRefSlope / 10000;
                            VRefSlope %= 10000;
                        }
                        break;
                    case TProtocolMarker.F_BOOT_REASON:
                        if (GetBCD(ref ResetReason) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PULSER_INTS:
                        if (GetBCD(ref PulserInterrupts) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.F_PRODUCTION_STATE:
                        if (GetBCD(ref ProductionState) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;

                    //
                    // Bootloader fields
                    //
                    case TProtocolMarker.B_VERSION:
                        if (GetBCD(ref BTVersion) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.B_CRC:
                        if (GetBCD(ref BTCrc) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.B_STATUS:
                        if (GetBCD(ref BTStatus) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.B_PAGE_NUMBER:
                        if (GetBCD(ref BTPageNumber) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;

                    case TProtocolMarker.B_READ_PAGE:
                        // The page is expanded from its run-length form into BTHexPage, which ends
                        // up as long as the decoded data, up to 256 bytes.
                        if (GetHex(ref BTHexPage) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;

                    case TProtocolMarker.B_ERROR_CODE:
                        // temp stays 0 unless digits follow, and zero is not stored, so
                        // BTErrorCode stays UNDEFINED_ERROR both when the field is absent and when
                        // the device reports 0.
                        UInt32 temp = 0;
                        if (GetBCD(ref temp) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        else
                        {
                            if (temp != 0)
                            {
                                BTErrorCode = (EZMsg.TErrorCode)temp;
                            }
                        }
                    break;
                    case TProtocolMarker.F_ERROR_CODE:
                        // temp was declared in the B_ERROR_CODE section; all switch sections share
                        // one scope in C#, so it is reused here and given a fresh value first.
                        temp = 0;
                        if (GetBCD(ref temp) < 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        else
                        {
                            if (temp != 0)
                            {
                                FTErrorCode = (EZMsg.TErrorCode)temp;
                            }
                        }
                        break;

                    // The CRC digits are consumed only so the loop can reach M_ETX; checking them
                    // is left to CheckMsg.
                    case TProtocolMarker.M_CRC:
                        UInt32 iCRC = 0;
                        if (GetBCD(ref iCRC) <= 0)
                            ErrorCode = TErrorCode.BCD_FORMAT_ERROR;
                        break;
                    case TProtocolMarker.M_ETX:
                        Done = true;
                        break;
                    // Any marker without a case, or a stray data byte where a marker is expected,
                    // records UNKNOWN_FIELD_ERROR, and the loop continues with the next byte.
                    default:
                        ErrorCode = TErrorCode.UNKNOWN_FIELD_ERROR;
                        break;
                }
            }
            // ErrorCode stays UNDEFINED_ERROR unless a case recorded a problem, so 4 means every
            // field decoded cleanly and -4 means at least one did not; ErrorCode then holds the
            // last problem seen.
            if (ErrorCode == TErrorCode.UNDEFINED_ERROR)
                return 4;

            return -4;
        }
        //
        // Constants
        //
        public const Int16 MaxBuff = 127;
        //
        // private functions
        //
        //
        // Initialize message valriables
        //
        private void InitVars()
        {
            // 0xFFFFFFFF is the not-received value for every numeric member, and
            // DebugStr-independent callers can test for it; ProcessMsg also relies on it to skip
            // the DAC and slope splits when no value arrived.
            ErrorCode = TErrorCode.UNDEFINED_ERROR;
            OEMName = "";
            FWVersion = 0xFFFFFFFF;
            SerialNumber = "";
            // UUID is shrunk to zero length, so the fill loop below has nothing to set.
            Array.Resize(ref UUID, 0);
            for (int i = 0; i < UUID.Length; i++)
                UUID[i] = 0xFF;
            Addr = 0xFFFFFFFF;
            ProtocolVersion = 0xFFFFFFFF;
            DeviceType = 0xFFFFFFFF;
            ProductLevel = 0xFFFFFFFF;
            ProductTimer = 0xFFFFFFFF;
            ProductWidth = 0xFFFFFFFF;
            ProductVolume = 0xFFFFFFFF;
            ProductOffset = 0xFFFFFFFF;
            WaterLevel = 0xFFFFFFFF;
            WaterTimer = 0xFFFFFFFF;
            WaterWidth = 0xFFFFFFFF;
            WaterVolume = 0xFFFFFFFF;
            WaterOffset = 0xFFFFFFFF;
            DeviceStatus = 0xFFFFFFFF;
            ProductTemp = 0xFFFFFFFF;
            uProcessadorTemp = 0xFFFFFFFF;
            InputVoltage = 0xFFFFFFFF;
            PulserVoltage = 0xFFFFFFFF;
            FilterDepth = 0xFFFFFFFF;
            ReadRate = 0xFFFFFFFF;
            TankCapacity = 0xFFFFFFFF;
            TankType = 0xFFFFFFFF;
            PulseVelocity = 0xFFFFFFFF;
            ProbeLength = 0xFFFFFFFF;
            TankDiameter = 0xFFFFFFFF;
            ProbeTop01mm = 0xFFFFFFFF;
            ProbeBottom01mm = 0xFFFFFFFF;
            ProbeTopTimer = 0xFFFFFFFF;
            ProbeBottomTimer = 0xFFFFFFFF;
            HasWaterFloat = 0xFFFFFFFF;
            PWMChargeTimeMS = 0xFFFFFFFF;
            PWMDutyCycles = 0xFFFFFFFF;
            PWMPeriodCycles = 0xFFFFFFFF;
            PulseWidthUS = 0xFFFFFFFF;
            BTCrc = 0xFFFFFFFF;
            ResetReason = 0xFFFFFFFF;
            UnitsType = 0xFFFFFFFF;
            UnitsType = 0xFFFFFFFF;
            RefDACmV = 0xFFFFFFFF;
            curRefDACmV = 0xFFFFFFFF;
            VRefSlope = 0xFFFFFFFF;
            curVRefSlope = 0xFFFFFFFF;
            ProductionState = 0xFFFFFFFF;
            PulserInterrupts = 0xFFFFFFFF;
            BTVersion = 0xFFFFFFFF;
            BTCrc = 0xFFFFFFFF;
            BTStatus = 0xFFFFFFFF;
            BTPageNumber = 0xFFFFFFFF;
            BTErrorCode = TErrorCode.UNDEFINED_ERROR;
            FTErrorCode = TErrorCode.UNDEFINED_ERROR;
            Array.Resize(ref BTHexPage, 0);
        }

        /// <summary>
        /// Number of raw bytes received, two per word; RxBytes uses its parity to decide which half
        /// of a word to fill.
        /// </summary>
        UInt16 _bytesIn;
        /// <summary>
        /// Number of words in _buff that hold content; every reader stops at it and every append is
        /// capped at MaxBuff.
        /// </summary>
        UInt16 _len;
        /// <summary>
        /// Shared read cursor used by CheckMsg, CalculateCRC, ProcessMsg and the Get readers;
        /// CalculateCRC leaves it moved, so each caller sets it before reading.
        /// </summary>
        UInt16 _pos;
        /// <summary>
        /// Words in the complete frame, including ETX, as found by CheckMsg or set by SetLengths;
        /// RemoveMsg drops exactly this many.
        /// </summary>
        UInt16 _msgLen;
        UInt16[] _buff;

        /// <summary>
        /// Append a byte to the buffer
        /// </summary>
        /// <param name="b">Byte to append</param>
        /// <returns>True if the msg was filled</returns>
        private Boolean AppendByte(byte b)
        {
            // Stores the byte in its two-bits-per-bit word form; when the buffer already holds
            // MaxBuff words the byte is dropped and false is returned.
            if (_len < MaxBuff)
            {
                _buff[_len++] = b2w(b);
                return true;
            }

            //
            // Message Buffer overflow
            //
            return false;
        }

        //
        // Returns byte from the buffer
        //
        private byte GetByte(Int32 i)
        {
            // Decodes one stored word; a word with a bit pair other than 01 or 11 decodes to 0xFF,
            // which every reader treats as a non-data byte.
            return w2b(_buff[i]);
        }
        //
        // Append data byte, changing values over 159 to double-byte escape sequence
        //
        private Boolean AppendDataByte(byte b)
        {
            // Data bytes of 0xA0 or more would collide with markers, so they go out as M_PACK
            // followed by the byte minus 0xA0; 0xB1 becomes 0xA0 0x11. Bytes below 0xA0 go out
            // unchanged.
            if (b >= 0xa0)
            {
                if (!AppendMarker(TProtocolMarker.M_PACK))
                    return false;
                return AppendByte((byte)(b - 0xA0));
            }
            return AppendByte(b);
        }
        //
        // Append marker determined by TProtocolMarker
        //
        private Boolean AppendMarker(TProtocolMarker Marker)
        {
            return AppendByte((byte)Marker);
        }

        /// <summary>
        /// Bytes up to 0xA0 count as data, so an M_PACK escape belongs to the data while any marker
        /// from 0xA1 up, or the end of the buffer, ends a field.
        /// </summary>
        private Boolean IsDataByte()
        {
            if ((_pos >= _len) || (GetByte(_pos) > 0xA0))
                return false;
            return true;
        }
        //
        // Retrieve next byte from buffer, return 0xff if message finished. Does NOT unescape.
        //
        private byte GetNextByte()
        {
            // Returns the byte unchanged, escapes included, and advances the cursor; past the end
            // it returns 0xFF without moving.
            if (_pos < _len)
            {
                return GetByte(_pos++);
            }
            return 0xFF;
        }
        //
        // Retrieve next data byte from buffer, return 0xff if message finished, and unescapes data bytes
        //
        private byte GetDataByte()
        {
            // A marker or the end of the buffer yields 0xFF without moving the cursor. An M_PACK
            // escape consumes two bytes and returns the second plus 0xA0, so 0xA0 0x5F yields
            // 0xFF; an M_PACK at the very end returns 0xFF.
            if ((_pos >= _len) || (GetByte(_pos) > 0xA0))
                return 0xFF;

            if (GetByte(_pos) == (byte)TProtocolMarker.M_PACK)
            {
                _pos++;
                if (_pos < _len)
                    return (byte)(GetByte(_pos++) + 0xA0);
                else
                    return 0xff;
            }

            return GetByte(_pos++);
        }

        /// <summary>
        /// Each bit, most significant first, becomes a pair: 1 becomes 11 and 0 becomes 01, so 0x41
        /// becomes 0x7557, 0xA0 becomes 0xDD55 and 0x00 becomes 0x5555.
        /// </summary>
        private UInt16 b2w(byte b)
        {
            UInt16 w = 0;
            for (int i = 0; i < 8; i++)
            {
                w <<= 2;
                if ((b & 0x80) == 0x80)
                    w |= 0x0003;
                else
                    w |= 0x0001;
                b <<= 1;
            }
            return w;
        }

        /// <summary>
        /// Reverses b2w pair by pair from the top; a pair of 00 or 10 makes the whole word invalid
        /// and returns 0xFF, so 0x0000 decodes to 0xFF.
        /// </summary>
        private byte w2b(UInt16 w)
        {
            byte b = 0;
            for (int i = 0; i < 8; i++)
            {
                b <<= 1;
                if ((w & 0xC000) == 0xC000)
                    b |= 0x01;
                else if ((w & 0xC000) != 0x4000)
                    return 0xFF;
                w <<= 2;
            }
            return b;
        }

        /// <summary>
        /// Formats one data byte by field type: BCD as two digits, ASCII as the character alone,
        /// hex as "0x" plus two digits, and unknown as the character inside "&lt;!" and "&gt;".
        /// </summary>
        private String Byte2Res(TFieldType ft, byte c)
        {
            String s = "";
            switch (ft)
            {
                case TFieldType.UNKNOWN_FTYPE:
                    s += "<!" + Convert.ToChar(c) + "> ";
                    break;
                case TFieldType.BCD_FTYPE:
                    // Each nibble is printed as '0' plus its value, so 0x45 prints "45 "; a nibble
                    // above 9 prints the character that follows '9'.
                    s += Convert.ToChar((c >> 4) + 0x30);
                    s += Convert.ToChar((c & 0x0F) + 0x30);
                    s += " ";
                    break;

                case TFieldType.ASCII_FTYPE:
                    s += Convert.ToChar(c);
                    break;

                // Nibbles of 10 and up map to 'A' through 'F', so 0x5F prints "0x5F ".
                case TFieldType.HEX_FTYPE:
                    s += "0x";
                    if ((c >> 4) >= 10)
                        s += Convert.ToChar((c >> 4) - 10 + 0x41);
                    else
                        s += Convert.ToChar((c >> 4) + 0x30);
                    if ((c & 0x0F) >= 10)
                        s += Convert.ToChar((c & 0x0F) - 10 + 0x41);
                    else
                        s += Convert.ToChar((c & 0x0F) + 0x30);
                    s += " ";
                    break;
                default:
                    break;
            }
            return s;
        }

        /// <summary>
        /// Only the low four bits are used, so callers can pass a shifted word without masking; 0xB
        /// gives 'B'.
        /// </summary>
        private char NibbleToChar(Int32 nibble)
        {
            nibble &= 0x0F;
            if (nibble >= 10)
                return Convert.ToChar(nibble + 0x41 - 10);

            return Convert.ToChar(nibble + 0x30);
        }
        //
        // Buffer access
        //
        public void AppendRx(ref String RxString)
        {
            // Each character is cast to a byte, keeping its low eight bits, and stored in word
            // form; characters beyond MaxBuff are dropped without notice.
            for (int i = 0; i < RxString.Length; i++)
            {
                if (_len >= MaxBuff)
                    break;
                AppendByte((byte)RxString[i]);
            }
        }
        //
        // Write BCD Binary value into buffer
        //
        private Int16 AppendBCD(TProtocolMarker Marker, UInt32 BCDValue)
        {
            // Returns the number of BCD data bytes written, or -1, -2 or -3 when the marker or a
            // data byte would overflow the buffer. Zero needs its own branch because the digit
            // loop below writes nothing for it.
            if (!AppendMarker(Marker))
                return -1;

            if (BCDValue == 0)
            {
                if (!AppendDataByte(0))
                    return -2;
                return 1;
            }
            //
            // Write HI BCD
            //
            byte[] abBCD = new byte[16];

            // Digits are packed two per byte from the least significant end: 45506 gives 0x06,
            // then 0x55, then 0x04, and the bytes go out as 0x04 0x55 0x06. The 16-byte scratch
            // holds 32 digits, more than any UInt32 needs.
            Int16 k = (Int16)abBCD.Length;
            while ((k > 0) && (BCDValue > 0))
            {
                k--;
                abBCD[k] = (byte)(BCDValue % 10);
                BCDValue /= 10;
                abBCD[k] |= (byte)((BCDValue % 10) << 4);
                BCDValue /= 10;
            }
            Int16 r = 0;
            // No packed byte exceeds 0x99, so AppendDataByte never has to escape a BCD value.
            while (k < abBCD.Length)
            {
                r++;
                if (!AppendDataByte(abBCD[k++]))
                    return -3;
            }

            return r;
        }

        /// <summary>
        /// Returns the number of characters written or -2 on overflow; characters of 0xA0 or more
        /// are escaped through AppendDataByte.
        /// </summary>
        private Int16 AppendStr(TProtocolMarker Marker, String sStr)
        {
            if (!AppendMarker(Marker))
                return -2;

            Int16 i = 0;
            while (i < sStr.Length)
            {
                if (!AppendDataByte((byte)sStr[i++]))
                    return -2;
            }
            return i;
        }

        /// <summary>
        /// Returns the number of page bytes encoded, or a negative code for the step that
        /// overflowed the buffer. Runs of four or more equal bytes go out as M_MULT, the count and
        /// the byte.
        /// </summary>
        private Int16 AppendHex(TProtocolMarker Marker, ref Byte[] PageBuff)
        {
            if (!AppendMarker(Marker))
                return -2;

            Int16 i = 0;
            while (i < PageBuff.Length)
            {
                byte run = 1;
                // The run counter is a byte, so a run ends at 255 equal bytes and the rest starts
                // the next run.
                while ((run < 255) && (i + run < PageBuff.Length) && (PageBuff[i] == PageBuff[i + run]))
                    run++;
                // A page of five 0x01 bytes then a 0x02 becomes M_MULT 0x05 0x01 0x02; shorter
                // runs are sent byte by byte. The run count and value pass through AppendDataByte,
                // so 0xFF becomes M_PACK 0x5F.
                if (run >= 4)
                {
                    if (!AppendMarker(TProtocolMarker.M_MULT))
                        return -3;
                    if (!AppendDataByte(run))
                        return -4;
                    if (!AppendDataByte(PageBuff[i]))
                        return -5;
                    i += run;
                }
                else
                {
                    if (!AppendDataByte(PageBuff[i++]))
                        return -6;
                }
            }
            return i;
        }

        //
        // Algorithm for CRC computing
        //
        private UInt32 CalculateCRC()
        {
            // CRC-16 with initial value 0xFFFF and reflected polynomial 0xA001 and no final
            // inversion, taken over the decoded bytes after STX up to the first M_CRC or M_ETX,
            // markers and escape bytes included. Returns 0xFFFFFFFF when no STX leads the buffer.
            UInt16 CRCResult = CRC_INICIAL;

            // The check needs STX at index 0, which InitMsg writes and CheckMsg arranges by
            // shifting the frame down.
            if (_len <= 1 || GetByte(0) != (byte)TProtocolMarker.M_STX)
            {
                return 0xFFFFFFFF;
            }
            _pos = 1;
            while (_pos < _len && GetByte(_pos) != (byte)TProtocolMarker.M_CRC && GetByte(_pos) != (byte)TProtocolMarker.M_ETX)
            {
                // Each byte is folded into the low eight bits and the register is shifted right
                // eight times, XORing in the polynomial whenever a 1 bit falls out.
                CRCResult ^= GetByte(_pos);
                for (byte x = 0; x < 8; x++)
                {
                    if ((CRCResult & 0x0001) == 1)
                        CRCResult = (UInt16)((CRCResult >> 1) ^ CRC_POLY);
                    else
                        CRCResult >>= 1;
                }
                _pos++;
            }
            return CRCResult;
        }

        //
        // BCD read routine
        //
        private Int16 GetBCD(ref UInt32 BCDValue)
        {
            // Decodes BCD data bytes from _pos until the next non-data byte, two digits per byte:
            // 0x04 0x55 0x06 gives 45506. Returns the byte count, 0 when no data follows, -2 at
            // the buffer end, and -4 or -5 for a nibble above 9; BCDValue is 0xFFFFFFFF on every
            // failure.
            BCDValue = 0xFFFFFFFF;
            if (_pos >= _len)
                return -2;
            if (!IsDataByte())
                return 0;

            BCDValue = 0;
            Int16 r = 0;
            while (IsDataByte())
            {
                byte ThisByte = GetDataByte();
                //
                // checks for High side data format error
                //
                if ((ThisByte & 0xF0) >= 0xA0)
                {
                    // An escaped byte decodes to 0xA0 or more and is caught here, since its high
                    // nibble cannot be a digit.
                    BCDValue = 0xFFFFFFFF;
                    return -4;
                }
                BCDValue = (UInt32)(BCDValue * 10 + (ThisByte >> 4));
                //
                // Checks for Low side data format error
                //
                if ((ThisByte & 0x0F) >= 0x0A)
                {
                    BCDValue = 0xFFFFFFFF;
                    return -5;
                }
                BCDValue = (UInt32)(BCDValue * 10 + (ThisByte & 0x0F));
                r++;
            }
            return r;
        }

        /// <summary>
        /// Collects characters until the next marker, unescaping bytes of 0xA0 or more; returns the
        /// count, 0 with an empty string when a marker follows at once, or -2 at the buffer end.
        /// </summary>
        private Int16 GetStr(ref String sStr)
        {
            sStr = "";
            if (_pos >= _len)
                return -2;
            if (!IsDataByte())
                return 0;

            Int16 r = 0;
            while (IsDataByte())
            {
                sStr += (char)GetDataByte();
                r++;
            }
            return r;
        }

        /// <summary>
        /// Expands run-length data written by AppendHex: M_MULT with a count and a byte repeats
        /// that byte, and plain data bytes are copied. It stops at the first other marker or at 256
        /// bytes and trims the array to the bytes decoded.
        /// </summary>
        private Int16 GetHex(ref byte[] HexBuff)
        {
            if (_pos >= _len)
            {
                Array.Resize(ref HexBuff, 0);
                return -1;
            }

            // 256 is the most one field can yield; a run that would pass it is cut short.
            Array.Resize(ref HexBuff, 256);
            Int16 i = 0;
            while (i < HexBuff.Length)
            {
                // An M_MULT without both its count and its byte empties the array and returns -2
                // or -3; a count of 0 adds nothing.
                if (GetByte(_pos) == (byte)TProtocolMarker.M_MULT)
                {
                    _pos++;
                    if (!IsDataByte())
                    {
                        Array.Resize(ref HexBuff, 0);
                        return -2;
                    }

                    byte run = GetDataByte();
                    if (!IsDataByte())
                    {
                        Array.Resize(ref HexBuff, 0);
                        return -3;
                    }
                    byte ThisByte = GetDataByte();

                    for (int j = 0; j < run && i < HexBuff.Length; j++)
                        HexBuff[i++] = ThisByte;
                }
                else
                {
                    if (!IsDataByte())
                        break;
                    HexBuff[i++] = GetDataByte();
                }
            }
            // The array is trimmed to the decoded count, so a field with no data leaves a
            // zero-length array and returns 0.
            Array.Resize(ref HexBuff, i);
            return i;
        }

        //
        // CRC constants
        //
        private const UInt16 CRC_INICIAL = 0xFFFF;
        /// <summary>
        /// 0xA001 is the bit-reversed form of the 0x8005 polynomial, matching the right shifts in
        /// CalculateCRC; with the 0xFFFF start this gives the same results as CRC-16/MODBUS.
        /// </summary>
        private const UInt16 CRC_POLY = 0xA001; //ln(0x18005)  

    }

}
