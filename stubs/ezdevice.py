#!/usr/bin/env python3
"""Device stand-in: a plain probe or sensor on the EZ protocol bus, on a pseudo-terminal.

The real probe is hardware this machine lacks. This stand-in links the program's end of a pty at
the path given (e.g. /dev/ttyUSB9), echoes every byte it receives as the probe's bus does, and
answers each good frame addressed to it in the same wire format (see EZMsg.cs): each answer holds,
in the request's order, every field the request names with the device's current value; a field
that carries data is stored first. It also plays the boot loader for the firmware upgrade.

usage: ezdevice.py PATH [--type 1|2] [--serial DIGITS] [--window LO HI] [--floats 2|1]
                      [--lose NAME] [--refuse NAME]
"""
import argparse, os, select, signal, sys, time, tty

STX, CRC, ETX, MULT, PACK = 0xFA, 0xFB, 0xFC, 0xFD, 0xA0
NAMES = {0xA1: "F_PROTOCOL_VERSION", 0xA2: "F_TYPE", 0xA3: "F_OEM", 0xA4: "F_VERSION", 0xA5: "F_DO_READING",
         0xA6: "F_PROD_LEVEL", 0xA7: "F_PROD_LEVEL_OFFSET", 0xA8: "F_PROD_VOLUME", 0xA9: "F_WATER_LEVEL",
         0xAA: "F_WATER_LEVEL_OFFSET", 0xAB: "F_WATER_VOLUME", 0xAC: "F_STATUS", 0xAD: "F_PROD_TEMP",
         0xAE: "F_SET_BOTTOM_WATER", 0xAF: "F_UMC_TEMP", 0xB0: "F_ERROR_CODE", 0xB1: "F_SERIAL_NUMBER",
         0xB2: "F_UUID", 0xB3: "F_READ_RATE", 0xB4: "F_GOTO_BOOT", 0xB5: "F_UNITS_TYPE", 0xB6: "F_TANK_CAPACITY",
         0xB7: "F_TANK_TYPE", 0xB8: "F_TANK_DIAMETER", 0xB9: "F_PULSE_VELOCITY", 0xBA: "F_CALIBRATION_K",
         0xBB: "F_PROBE_LENGTH", 0xBC: "F_HAS_WATER_FLOAT", 0xBD: "F_STEPUP_VOLTAGE", 0xBE: "F_INPUT_VOLTAGE",
         0xBF: "F_DAC_REF", 0xC0: "F_FILTER_DEPTH", 0xC1: "F_PRODUCT_TIMER", 0xC2: "F_WATER_TIMER",
         0xC3: "F_SET_PROBE_TOP", 0xC4: "F_SET_BOTTOM_PRODUCT", 0xC5: "F_PWM_CHARGE_MS", 0xC6: "F_PWM_PERIOD_CYC",
         0xC7: "F_PWM_DUTY_CYC", 0xC8: "F_PULSE_WIDTH_US", 0xC9: "F_BOOT_REASON", 0xCA: "F_PULSER_INTS",
         0xCB: "F_PRODUCTION_STATE", 0xCC: "F_PRODUCT_WIDTH", 0xCD: "F_WATER_WIDTH", 0xCE: "F_VREF_SLOPE",
         0xE0: "B_VERSION", 0xE1: "B_CRC", 0xE2: "B_STATUS", 0xE3: "B_PAGE_NUMBER", 0xE4: "B_ERASE_PAGE",
         0xE5: "B_READ_PAGE", 0xE6: "B_WRITE_PAGE", 0xE7: "B_VERIFY_PAGE", 0xE8: "B_ERROR_CODE", 0xE9: "B_RESET",
         0xEA: "B_JUMP_APP"}
M = {name: code for code, name in NAMES.items()}
ASCII = {M["F_OEM"], M["F_SERIAL_NUMBER"]}
HEX = {M["F_UUID"], M["B_READ_PAGE"], M["B_WRITE_PAGE"], M["B_VERIFY_PAGE"]}
COMMANDS = {M["F_GOTO_BOOT"], M["B_RESET"], M["B_WRITE_PAGE"]}
# EDeviceStatus values
IN_BOOT_OK, PROBE_OK, SENSOR_OK, GOING_TO_BOOT, GOING_TO_APP = 0, 2, 6, 11, 12
BAD_WRITE_ERROR, BAD_CRC_ERROR = 12, 15


def b2w(b):
    """EZMsg.b2w: each bit becomes a pair, 1 -> 11 and 0 -> 01."""
    w = 0
    for i in range(7, -1, -1):
        w = (w << 2) | (3 if (b >> i) & 1 else 1)
    return w


def w2b(w):
    b = 0
    for i in range(7, -1, -1):
        pair = (w >> (2 * i)) & 3
        if pair not in (1, 3):
            return 0xFF
        b = (b << 1) | (pair == 3)
    return b


def crc16(data):
    """EZMsg.CalculateCRC: reflected CRC-16, polynomial 0xA001, start 0xFFFF."""
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def escape(data):
    out = []
    for b in data:
        out += [PACK, b - PACK] if b >= PACK else [b]
    return out


def bcd(value):
    digits = str(value)
    digits = "0" * (len(digits) % 2) + digits
    return [int(digits[i:i + 2], 16) for i in range(0, len(digits), 2)]


def encode(marker, value):
    if value is None:
        return [marker]
    if marker in ASCII:
        return [marker] + escape(value.encode("latin-1"))
    if marker in HEX:
        return [marker] + escape(value)
    return [marker] + bcd(value)


def read_data(frame, i, hex_field):
    """The field's data bytes from frame[i], unescaped (0xFD runs in a hex field expanded)."""
    data = []

    def next_byte():
        nonlocal i
        b = frame[i]
        i += 1
        if b == PACK and i < len(frame):
            b = PACK + frame[i]
            i += 1
        return b
    while i < len(frame) and (frame[i] <= PACK or (hex_field and frame[i] == MULT)):
        if frame[i] == MULT:
            i += 1
            count = next_byte()
            data += [next_byte()] * count
        else:
            data.append(next_byte())
    return data, i


def value_of(marker, data):
    if marker in ASCII:
        return bytes(data).decode("latin-1")
    if marker in HEX:
        return list(data)
    return int("".join("%02X" % b for b in data))


class Device:
    def __init__(self, args):
        self.type = args.type
        self.window = args.window
        self.floats = args.floats
        self.lose, self.refuse = args.lose, args.refuse
        self.in_boot = False
        self.flash = {}
        self.page = 0
        self.page_size = 64
        self.first_page = None
        serial = ("ES" if self.type == 2 else "EP") + "%04d/%02d" % (args.serial // 100, args.serial % 100)
        self.values = {"F_PROTOCOL_VERSION": 0x000007, "F_VERSION": 0x010203, "F_OEM": "EZ",
                       "F_SERIAL_NUMBER": serial, "F_UUID": [1, 2, 3, 4, 5, 6, 7, 8],
                       "F_STATUS": SENSOR_OK if self.type == 2 else PROBE_OK, "F_PRODUCTION_STATE": 6,
                       "F_PROBE_LENGTH": 25400, "F_SET_PROBE_TOP": 25000, "F_SET_BOTTOM_PRODUCT": 3000,
                       "F_SET_BOTTOM_WATER": 3000, "F_PROD_LEVEL": 12000, "F_WATER_LEVEL": 3000,
                       "F_PROD_VOLUME": 0, "F_WATER_VOLUME": 0, "F_PROD_TEMP": 2500, "F_UMC_TEMP": 3000,
                       "F_STEPUP_VOLTAGE": 38000, "F_INPUT_VOLTAGE": 4500, "F_PULSE_VELOCITY": 181,
                       "F_PRODUCT_TIMER": 21780, "F_PRODUCT_WIDTH": 120, "F_WATER_TIMER": 5430, "F_WATER_WIDTH": 110,
                       "F_TANK_CAPACITY": 1000, "F_TANK_TYPE": 1, "F_UNITS_TYPE": 1, "F_PROD_LEVEL_OFFSET": 0,
                       "F_WATER_LEVEL_OFFSET": 0, "F_DAC_REF": 800, "F_VREF_SLOPE": 2, "F_PULSE_WIDTH_US": 2,
                       "F_PWM_PERIOD_CYC": 80, "F_PWM_DUTY_CYC": 15, "F_PWM_CHARGE_MS": 8, "F_READ_RATE": 1,
                       "F_FILTER_DEPTH": 4, "F_BOOT_REASON": 1, "F_HAS_WATER_FLOAT": 1, "F_ERROR_CODE": 0,
                       "F_TANK_DIAMETER": 20000, "B_VERSION": 0x010000, "B_STATUS": 0}

    def serial_digits(self):
        return int("".join(c for c in self.values["F_SERIAL_NUMBER"] if c.isdigit()) or "0")

    def pulser_ints(self):
        """Packed as SerialRxHandler's auto-DAC check reads it: ints, reads, pulses, floats, quality."""
        ints = reads = floats = 0
        if self.window[0] <= self.values["F_DAC_REF"] <= self.window[1]:
            ints = reads = self.floats
            floats = 8 if self.floats == 2 else 4
        return 5 * 1000000 + floats * 10000 + 6 * 100 + reads * 10 + ints

    def current(self, name, status):
        if name == "F_STATUS":
            return status if status is not None else (IN_BOOT_OK if self.in_boot else self.values[name])
        if name == "F_TYPE":
            return 0 if self.in_boot else self.type
        if name in ("F_DAC_REF", "F_VREF_SLOPE"):
            return self.values[name] * 10000 + self.values[name]
        if name == "F_PULSER_INTS":
            return self.pulser_ints()
        if name == "B_PAGE_NUMBER":
            return self.page
        if name == "B_READ_PAGE":
            start = self.page * self.page_size
            return [self.flash.get(a, 0xFF) for a in range(start, start + self.page_size)]
        return self.values.get(name)

    def answer(self, fields):
        out, status, error = [], None, None
        for marker, data in fields:
            name = NAMES.get(marker, "0x%02X" % marker)
            if marker == M["F_GOTO_BOOT"] and not self.in_boot:
                self.in_boot, status = True, GOING_TO_BOOT
            elif marker == M["B_RESET"] and self.in_boot:
                self.in_boot, status = False, GOING_TO_APP
            elif marker == M["B_WRITE_PAGE"] and self.in_boot:
                self.page_size = len(data)
                if self.first_page is None or self.page < self.first_page:
                    self.first_page = self.page
                for k, b in enumerate(data):
                    self.flash[self.page * self.page_size + k] = b
            elif data:
                value = value_of(marker, data)
                if name == "B_PAGE_NUMBER":
                    self.page = value
                elif name == "B_CRC":
                    start = (self.first_page or 0) * self.page_size
                    crc = crc16([self.flash.get(a, 0xFF) for a in range(start, self.page * self.page_size)])
                    print("CRC matched" if crc == value else "CRC mismatch: 0x%04X" % crc, flush=True)
                    error = None if crc == value else BAD_CRC_ERROR
                self.values[name] = value
            if marker in COMMANDS or marker not in NAMES:
                continue
            out.append((marker, self.current(name, status)))
        if error is not None:
            out.append((M["B_ERROR_CODE"], error))
        return out

    def frame(self, fields):
        body = bcd(self.serial_digits() * 10 + (0 if self.in_boot else self.type))
        for marker, value in fields:
            body += encode(marker, value)
        data = [STX] + body
        data += [CRC] + bcd(crc16(data[1:])) + [ETX]
        return bytes(b for byte in data for w in [b2w(byte)] for b in (w & 0xFF, w >> 8))

    def handle(self, frame):
        """Answers one frame (decoded bytes, STX to ETX), or returns None when it is not for us."""
        if CRC not in frame:
            return None
        end = frame.index(CRC)
        crc, _ = read_data(frame, end + 1, False)
        if not crc or value_of(0, crc) != crc16(frame[1:end]):
            return None
        data, i = read_data(frame, 1, False)
        addr = value_of(0, data) if data else -1
        if addr != 0 and addr // 10 != self.serial_digits():
            return None
        fields = []
        while i < end:
            marker = frame[i]
            data, i = read_data(frame, i + 1, marker in HEX)
            fields.append((marker, data))
        print("request:", describe([(m, value_of(m, d) if d else None) for m, d in fields]), flush=True)
        asked = [NAMES.get(m) for m, _ in fields]
        for name in self.lose:
            if name in asked:   # the first frame naming it is lost on the line
                self.lose.remove(name)
                return None
        for name in self.refuse:
            if name in asked:   # the first frame naming it is refused, not carried out
                self.refuse.remove(name)
                out = [(M["B_ERROR_CODE"], BAD_WRITE_ERROR)]
                break
        else:
            out = self.answer(fields)
        print("answer: ", describe(out), flush=True)
        return self.frame(out)


def describe(fields):
    return ", ".join(NAMES.get(m, "0x%02X" % m) + ("" if v is None else "=" + str(v)) for m, v in fields)


def main():
    parser = argparse.ArgumentParser(description="EZ protocol device stand-in on a pseudo-terminal")
    parser.add_argument("path", help="where to link the program's end of the pty, e.g. /dev/ttyUSB9")
    parser.add_argument("--type", type=int, choices=(1, 2), default=1, help="1 probe, 2 sensor")
    parser.add_argument("--serial", type=int, default=1234, help="serial number digits (the address)")
    parser.add_argument("--window", type=int, nargs=2, default=(0, 9999), metavar=("LO", "HI"),
                        help="DAC window (mV) in which the pulser reads good")
    parser.add_argument("--floats", type=int, choices=(1, 2), default=2, help="floats read inside the window")
    parser.add_argument("--lose", action="append", default=[], metavar="NAME",
                        help="the first request naming this field gets no answer (may repeat)")
    parser.add_argument("--refuse", action="append", default=[], metavar="NAME",
                        help="the first request naming this field is answered with an error (may repeat)")
    args = parser.parse_args()
    device = Device(args)

    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.path):
        os.remove(args.path)
    os.symlink(os.ttyname(slave), args.path)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("device on", args.path, "->", os.ttyname(slave), flush=True)
    raw, words = b"", []
    try:
        while True:
            select.select([master], [], [])
            data = os.read(master, 4096)
            os.write(master, data)   # the bus echoes every byte
            raw += data
            while len(raw) >= 2:
                words.append(w2b(raw[0] | raw[1] << 8))
                raw = raw[2:]
            while ETX in words:
                end = words.index(ETX) + 1
                frame, words = words[:end], words[end:]
                if STX in frame:
                    reply = device.handle(frame[frame.index(STX):])
                    if reply:
                        time.sleep(0.03)   # the device's turnaround: its answer follows the echo
                        os.write(master, reply)
    finally:
        os.remove(args.path)


if __name__ == "__main__":
    main()
