#!/usr/bin/env python3
"""Stand-in for the mobile phone that PhoneControl.NET drives over a serial line.

It is no real phone: it opens a pseudo-terminal, links --link to it and answers the AT
commands that 001 (PhoneCtl.NET) and 005 (PhoneTest) send, from a small state of its own:
phonebooks, SMS stores, the call in progress, signal, battery and charger. Lines on standard
input tell it what happens on the phone's side (ring, SMS, keys, ...); what it receives is
printed to standard output, one line each. See README.md, "The stand-in phone".

    python3 stubs/phone/phone.py --link /tmp/phone0 [--state stubs/phone/seed.json] [--pin 1234]
"""
import argparse
import csv
import json
import os
import re
import select
import signal
import sys
import time
import tty
from datetime import datetime

# GSM 03.38 default alphabet (index = code) and its extension table (reached by 0x1B).
GSM = ('@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\x1bÆæßÉ !"#¤%&\'()*+,-./0123456789:;<=>?'
       '¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà')
GSM_EXT = {'\f': 0x0A, '^': 0x14, '{': 0x28, '}': 0x29, '\\': 0x2F, '[': 0x3C, '~': 0x3D, ']': 0x3E, '|': 0x40, '€': 0x65}
SEMI = '0123456789*#abc'
STATS = ['REC UNREAD', 'REC READ', 'STO UNSENT', 'STO SENT']
CHARSETS = ['GSM', 'IRA', '8859-1', 'UCS2']
# Settings an ATZ restores, and the highest value each of their fields takes.
DEFAULTS = {'CLIP': [1], 'CRC': [0], 'CMGF': [0], 'CREG': [0], 'CNMI': [2, 1, 0, 0, 0], 'CMER': [0, 0, 0, 0, 0]}
LIMITS = {'CLIP': [1], 'CRC': [1], 'CMGF': [1], 'CREG': [2], 'CNMI': [3, 3, 3, 2, 1], 'CMER': [3, 2, 2, 2, 1]}
RING_INTERVAL = 3.0
HELP = ('commands: ring [number], pickup, hangup, sms <number> <text>, key|press|release <key>, '
        'signal <0-31|99>, battery <0-100>, charger on|off, quit')


class Fail(Exception):
    """Ends a command line with this final result instead of OK."""


def say(*words):
    print(' '.join(str(w) for w in words), flush=True)


def septets(text, strict=False):
    codes = []
    for ch in text:
        if ch in GSM_EXT:
            codes += [0x1B, GSM_EXT[ch]]
        elif ch in GSM and ch != '\x1b':
            codes.append(GSM.index(ch))
        elif strict:
            return None
        else:
            codes.append(GSM.index('?'))
    return codes


def from_septets(codes):
    ext = {v: k for k, v in GSM_EXT.items()}
    text, escaped = '', False
    for c in codes:
        if escaped:
            text, escaped = text + ext.get(c, ' '), False
        elif c == 0x1B:
            escaped = True
        else:
            text += GSM[c]
    return text


def pack7(codes):
    bits = sum(c << (7 * i) for i, c in enumerate(codes))
    return bits.to_bytes((len(codes) * 7 + 7) // 8, 'little')


def unpack7(data, count):
    bits = int.from_bytes(data, 'little')
    return [(bits >> (7 * i)) & 0x7F for i in range(count)]


def toa(number):
    return 145 if number.startswith('+') else 129


def address(number):
    digits = [SEMI.index(c) for c in number if c in SEMI[:12]]
    nibbles = digits + [15] * (len(digits) % 2)
    return bytes([len(digits), toa(number)]) + bytes(
        nibbles[i] | nibbles[i + 1] << 4 for i in range(0, len(nibbles), 2))


def read_address(data):
    digits = ''.join((SEMI + ' ')[b & 15] + (SEMI + ' ')[b >> 4] for b in data[2:2 + (data[0] + 1) // 2])
    return ('+' if data[1] & 0x70 == 0x10 else '') + digits.rstrip()


def user_data(text):
    """DCS and UDL+UD for text: the GSM alphabet when it holds every character, else UCS2."""
    codes = septets(text, strict=True)
    if codes is not None:
        return 0, bytes([len(codes)]) + pack7(codes)
    data = text.encode('utf-16-be')
    return 8, bytes([len(data)]) + data


def quarters(when):
    return int(when.utcoffset().total_seconds() // 900)


def scts(when):
    def swap(n):
        return (n % 10) << 4 | n // 10
    q = quarters(when)
    fields = (when.year % 100, when.month, when.day, when.hour, when.minute, when.second)
    return bytes(swap(n) for n in fields) + bytes([swap(abs(q)) | (8 if q < 0 else 0)])


def read_submit(hexpdu, length):
    """Number and text of an SMS-SUBMIT PDU (SCA first), as +CMGS and +CMGW get it in PDU mode."""
    data = bytes.fromhex(hexpdu)
    tpdu = data[1 + data[0]:]
    if len(tpdu) != length or tpdu[0] & 3 != 1:
        raise ValueError
    p = 4 + (tpdu[2] + 1) // 2
    number, dcs = read_address(tpdu[2:p]), tpdu[p + 1]
    p += 2 + (0, 7, 1, 7)[tpdu[0] >> 3 & 3]
    udl, ud = tpdu[p], tpdu[p + 1:]
    head = ud[0] + 1 if tpdu[0] & 0x40 else 0
    alphabet = dcs >> 2 & 3 if dcs & 0xC0 == 0 else (1 if dcs & 0xF4 == 0xF4 else 0)
    if len(ud) != ((udl * 7 + 7) // 8 if alphabet == 0 else udl):
        raise ValueError
    if alphabet == 0:
        return number, from_septets(unpack7(ud, udl)[(head * 8 + 6) // 7:])
    return number, ud[head:].decode('utf-16-be' if alphabet == 2 else 'latin-1')


def when(text):
    t = datetime.fromisoformat(text) if text else datetime.now()
    return t if t.tzinfo else t.astimezone()


class Phone:
    def __init__(self, seed, pin):
        self.maker = seed.get('maker', 'STANDIN')
        self.model = seed.get('model', 'SP1')
        self.imei = seed.get('imei', '350000000000001')
        self.operator = seed.get('operator', '26201')
        self.reg = seed.get('registration', 1)
        self.signal = seed.get('signal', 20)
        self.battery = seed.get('battery', 80)
        self.charger = seed.get('charger', False)
        self.smsc = seed.get('smsc', '')
        # phonebook storage -> list of [number, name] or None (free), index 1 first
        self.books = {}
        for name, book in seed.get('phonebooks', {'ME': {'size': 250}, 'SM': {'size': 100}}).items():
            entries = [list(e) if e else None for e in book.get('entries', [])]
            self.books[name.upper()] = entries + [None] * (book['size'] - len(entries))
        # SMS store -> list of messages or None (free); stat is the index in STATS
        self.stores = {}
        for name, store in seed.get('sms', {'SM': {'size': 20}}).items():
            msgs = [dict(stat=STATS.index(m['status']), number=m['number'], text=m['text'], time=when(m.get('time')))
                    if m else None for m in store.get('messages', [])]
            self.stores[name.upper()] = msgs + [None] * (store['size'] - len(msgs))
        self.pin, self.tries = pin, 3
        self.sim = 'SIM PIN' if pin else 'READY'
        self.locks = {}
        self.call = None            # {'state': 'dialling'|'ringing'|'active', 'number': ..., 'dir': 0 out, 1 in}
        self.next_ring = 0
        self.mr = 0
        self.line, self.entry, self.out = bytearray(), None, []
        self.master = None
        self.reset()

    def reset(self):
        self.echo, self.cscs = True, 'GSM'
        self.values = {k: list(v) for k, v in DEFAULTS.items()}
        self.pbs = next(iter(self.books))
        self.cpms = [next(iter(self.stores))] * 3

    # ---- the serial side ----
    def send(self, text):
        self.out.append(text)

    def flush(self):
        data, self.out = ''.join(self.out).encode('latin-1', 'replace'), []
        try:
            os.write(self.master, data)
        except BlockingIOError:
            pass                    # nobody reads the device: drop it

    def unsolicited(self, line):
        self.send('\r\n%s\r\n' % line)
        say('IND', line)

    def feed(self, data):
        for c in data:
            if self.entry is not None:
                self.enter(c)
            elif c == 13:
                if self.echo:
                    self.send('\r')
                line, self.line = self.line.decode('latin-1').strip(), bytearray()
                if line[:2].upper() == 'AT':
                    self.run(line)
            elif c != 10:
                if c in (8, 127):
                    del self.line[-1:]
                else:
                    self.line.append(c)
                if self.echo:
                    self.send(chr(c))
        self.flush()

    def run(self, line):
        say('CMD', line)
        try:
            self.execute(line[2:])
        except Fail as e:
            self.send('\r\n%s\r\n' % e)
        else:
            if self.entry is None:
                self.send('\r\nOK\r\n')

    def execute(self, body):
        i = 0
        while i < len(body) and self.entry is None:
            c = body[i].upper()
            if c in ' ;':
                i += 1
            elif c == '+':
                j, quoted = i, False
                while j < len(body) and (quoted or body[j] != ';'):
                    quoted ^= body[j] == '"'
                    j += 1
                self.extended(body[i + 1:j])
                i = j
            elif c == 'D':
                return self.dial(body[i + 1:])
            else:
                m = re.match(r'([A-Z])(\d*)', body[i:], re.I)
                handler = m and getattr(self, 'basic_' + m.group(1).upper(), None)
                if not handler:
                    raise Fail('ERROR')
                handler(int(m.group(2) or 0))
                i += m.end()

    def extended(self, cmd):
        m = re.match(r'([A-Z][A-Z0-9]*)(=\?|\?|=(.*))?$', cmd, re.I | re.S)
        name = m.group(1).upper() if m else ''
        handler = getattr(self, 'at_' + name, None)
        if name not in LIMITS and not handler:
            raise Fail('ERROR')
        kind = {'=?': 'test', '?': 'read', None: 'exec'}.get(m.group(2), 'set')
        args = [a.strip() for a in next(csv.reader([m.group(3) or ''], skipinitialspace=True), [])]
        if kind == 'test':
            line = self.capabilities(name)
            lines = [line] if line else []
        elif name in LIMITS:
            lines = self.setting(kind, name, args)
        else:
            lines = handler(kind, args)
        if lines:
            self.send('\r\n%s\r\n' % '\r\n'.join(lines))

    def enter(self, c):
        """A character of the SMS text or PDU after the '> ' prompt."""
        e = self.entry
        if c == 27:
            self.entry = None
            self.send('\r\nOK\r\n')
        elif c == 26:
            self.entry = None
            try:
                self.send('\r\n%s\r\n\r\nOK\r\n' % self.message_done(e))
            except Fail as f:
                self.send('\r\n%s\r\n' % f)
        elif c == 13 and e['length'] is None:
            e['body'].append(10)
            self.send('\r\n> ')
        elif c not in (10, 13):
            e['body'].append(c)
            if self.echo:
                self.send(chr(c))

    # ---- parameters and character sets ----
    def to_te(self, text):
        if self.cscs == 'UCS2':
            return text.encode('utf-16-be').hex().upper()
        if self.cscs == 'GSM':
            return ''.join(map(chr, septets(text)))
        return text.encode('ascii' if self.cscs == 'IRA' else 'latin-1', 'replace').decode('latin-1')

    def from_te(self, s, text=False):
        """A string from the TE; codes (numbers, keys, storages) are taken as sent when not UCS2 hex."""
        if self.cscs == 'UCS2' and s and len(s) % 4 == 0 and re.fullmatch('[0-9A-Fa-f]*', s):
            decoded = bytes.fromhex(s).decode('utf-16-be', 'replace')
            return decoded if text or decoded.isascii() else s
        if self.cscs == 'GSM':
            return from_septets([ord(c) for c in s if ord(c) < 128])
        return s

    def string(self, args, i, default=None):
        if i < len(args) and args[i] != '':
            return self.from_te(args[i])
        if default is None:
            raise Fail('ERROR')
        return default

    def number(self, args, i, default=None):
        value = args[i] if i < len(args) and args[i] != '' else str(default)
        if not value.isdigit():
            raise Fail('ERROR')
        return int(value)

    def need_sim(self, error='+CME ERROR: 11'):
        if self.sim != 'READY':
            raise Fail(error)

    def registration(self):
        return self.reg if self.sim == 'READY' else 0

    def capabilities(self, name):
        if name in LIMITS:
            return '+%s: %s' % (name, ','.join('(0-%d)' % n for n in LIMITS[name]))
        quoted = lambda names: ','.join('"%s"' % n for n in names)
        return {
            'CSCS': '+CSCS: (%s)' % quoted(CHARSETS),
            'CSQ': '+CSQ: (0-31,99),(99)',
            'CBC': '+CBC: (0,1),(0-100)',
            'COPS': '+COPS: (2,"","","%s"),,(0,3),(2)' % self.operator,
            'CPAS': '+CPAS: (0,3,4)',
            'CLCK': '+CLCK: ("SC","PS","CS")',
            'CKPD': '+CKPD: (0123456789*#)',
            'CPBS': '+CPBS: (%s)' % quoted(self.books),
            'CPBR': '+CPBR: (1-%d),40,24' % len(self.books[self.pbs]),
            'CPMS': '+CPMS: ' + ','.join(['(%s)' % quoted(self.stores)] * 3),
            'CMGL': '+CMGL: (%s)' % (quoted(STATS + ['ALL']) if self.values['CMGF'][0] else '0-4'),
            'CMGD': '+CMGD: (1-%d)' % len(self.stores[self.cpms[0]]),
        }.get(name)

    # ---- basic commands ----
    def basic_Z(self, n):
        self.reset()

    def basic_E(self, n):
        self.echo = n == 1

    def basic_A(self, n):
        if not self.call or self.call['state'] != 'ringing':
            raise Fail('NO CARRIER')
        self.call['state'] = 'active'
        say('ANSWER')
        self.log_call('RC', self.call['number'])
        self.indicate(8, 1)

    def basic_H(self, n):
        if self.call:
            if self.call['state'] == 'active':
                self.indicate(8, 0)
            self.call = None
            say('HANGUP')

    def dial(self, rest):
        number = ''.join(c for c in rest if c in SEMI[:12] + '+')
        if not number or self.call:
            raise Fail('ERROR')
        self.need_sim()
        self.call = {'state': 'dialling', 'number': number, 'dir': 0}
        say('DIAL', number)
        self.log_call('DC', number)

    # ---- extended commands: handler(kind, args) gives the information lines ----
    def setting(self, kind, name, args):
        values = self.values[name]
        if kind == 'read':
            extra = {'CLIP': [1], 'CREG': [self.registration()]}.get(name, [])
            return ['+%s: %s' % (name, ','.join(map(str, values + extra)))]
        new = [self.number(args, i, v) for i, v in enumerate(values)]
        if kind != 'set' or len(args) > len(values) or any(v > n for v, n in zip(new, LIMITS[name])):
            raise Fail('+CME ERROR: 4')
        self.values[name] = new

    def at_CSCS(self, kind, args):
        if kind == 'read':
            return ['+CSCS: "%s"' % self.cscs]
        charset = self.string(args, 0).upper()
        if charset not in CHARSETS:
            raise Fail('+CME ERROR: 4')
        self.cscs = charset

    def at_CPIN(self, kind, args):
        if kind == 'read':
            return ['+CPIN: ' + self.sim]
        code = self.string(args, 0)
        if self.sim == 'SIM PUK':
            raise Fail('+CME ERROR: 12')
        if self.sim == 'SIM PIN' and code != self.pin:
            self.tries -= 1
            self.sim = 'SIM PUK' if self.tries == 0 else self.sim
            raise Fail('+CME ERROR: 16')
        self.sim = 'READY'

    def at_CGMI(self, kind, args):
        return [self.maker]

    def at_CGMM(self, kind, args):
        return [self.model]

    def at_CGSN(self, kind, args):
        return [self.imei]

    at_GMI, at_GMM, at_GSN = at_CGMI, at_CGMM, at_CGSN

    def at_CSQ(self, kind, args):
        return ['+CSQ: %d,99' % self.signal]

    def at_CBC(self, kind, args):
        return ['+CBC: %d,%d' % (1 if self.charger else 0, self.battery)]

    def at_COPS(self, kind, args):
        if kind == 'read':
            return ['+COPS: 0,2,"%s"' % self.operator if self.registration() in (1, 5) else '+COPS: 0']

    def at_CLCC(self, kind, args):
        c = self.call
        if c:
            stat = {'active': 0, 'dialling': 2, 'ringing': 4}[c['state']]
            number = ',"%s",%d' % (c['number'], toa(c['number'])) if c['number'] else ''
            return ['+CLCC: 1,%d,%d,0,0%s' % (c['dir'], stat, number)]

    def at_CPAS(self, kind, args):
        return ['+CPAS: %d' % ({'ringing': 3}.get(self.call['state'], 4) if self.call else 0)]

    def at_CHUP(self, kind, args):
        self.basic_H(0)

    def at_CLCK(self, kind, args):
        facility, mode = self.string(args, 0).upper(), self.number(args, 1)
        if mode == 2:
            return ['+CLCK: %d' % self.locks.get(facility, 0)]
        if mode > 1:
            raise Fail('+CME ERROR: 4')
        self.locks[facility] = mode

    def at_CKPD(self, kind, args):
        say('KEYPAD', self.string(args, 0))

    def at_CPBS(self, kind, args):
        self.need_sim()
        if kind == 'read':
            book = self.books[self.pbs]
            return ['+CPBS: "%s",%d,%d' % (self.pbs, len(book) - book.count(None), len(book))]
        name = self.string(args, 0).upper()
        if name not in self.books:
            raise Fail('+CME ERROR: 3')
        self.pbs = name

    def at_CPBR(self, kind, args):
        self.need_sim()
        book = self.books[self.pbs]
        first = self.number(args, 0)
        last = min(self.number(args, 1, first), len(book))
        if not 1 <= first <= len(book):
            raise Fail('+CME ERROR: 21')
        return ['+CPBR: %d,"%s",%d,"%s"' % (i, e[0], toa(e[0]), self.to_te(e[1]))
                for i, e in enumerate(book[first - 1:last], first) if e]

    def at_CPMS(self, kind, args):
        self.need_sim('+CMS ERROR: 311')
        if kind == 'read':
            return ['+CPMS: ' + ','.join('"%s",%s' % (s, self.usage(s)) for s in self.cpms)]
        self.string(args, 0)
        names = [self.string(args, i, self.cpms[i]).upper() for i in range(3)]
        if len(args) > 3 or any(n not in self.stores for n in names):
            raise Fail('+CMS ERROR: 302')
        self.cpms = names
        return ['+CPMS: ' + ','.join(self.usage(s) for s in names)]

    def usage(self, name):
        store = self.stores[name]
        return '%d,%d' % (len(store) - store.count(None), len(store))

    def slot(self, args):
        self.need_sim('+CMS ERROR: 311')
        store, i = self.stores[self.cpms[0]], self.number(args, 0)
        if not 1 <= i <= len(store) or store[i - 1] is None:
            raise Fail('+CMS ERROR: 321')
        return store, i

    def at_CMGR(self, kind, args):
        store, i = self.slot(args)
        lines = self.show(store[i - 1], None)
        if store[i - 1]['stat'] == 0:
            store[i - 1]['stat'] = 1
        return lines

    def at_CMGL(self, kind, args):
        self.need_sim('+CMS ERROR: 311')
        text = self.values['CMGF'][0]
        table = STATS + ['ALL'] if text else ['0', '1', '2', '3', '4']
        wanted = self.string(args, 0, table[0]).upper()
        if wanted not in table:
            raise Fail('+CMS ERROR: 302')
        lines = []
        for i, m in enumerate(self.stores[self.cpms[0]], 1):
            if m and table.index(wanted) in (4, m['stat']):
                lines += self.show(m, i)
                if m['stat'] == 0:
                    m['stat'] = 1
        return lines

    def at_CMGD(self, kind, args):
        store, i = self.slot(args)
        store[i - 1] = None

    def show(self, m, index):
        """+CMGR/+CMGL lines for message m: SMS-DELIVER or SMS-SUBMIT PDU, or the text-mode form."""
        head = '+CMGR: ' if index is None else '+CMGL: %d,' % index
        if not self.values['CMGF'][0]:
            dcs, ud = user_data(m['text'])
            if m['stat'] < 2:
                tpdu = bytes([4]) + address(m['number']) + bytes([0, dcs]) + scts(m['time']) + ud
            else:
                tpdu = bytes([1, 0]) + address(m['number']) + bytes([0, dcs]) + ud
            smsc = address(self.smsc)[1:] if self.smsc else b''
            return [head + '%d,,%d' % (m['stat'], len(tpdu)), (bytes([len(smsc)]) + smsc + tpdu).hex().upper()]
        head += '"%s","%s",' % (STATS[m['stat']], m['number'])
        if m['stat'] < 2:
            head += ',"%s%+03d"' % (m['time'].strftime('%y/%m/%d,%H:%M:%S'), quarters(m['time']))
        elif index is not None:
            head += ','
        return [head, self.to_te(m['text'])]

    def at_CMGS(self, kind, args):
        self.prompt('CMGS', args)

    def at_CMGW(self, kind, args):
        self.prompt('CMGW', args)

    def prompt(self, cmd, args):
        self.need_sim('+CMS ERROR: 311')
        e = {'cmd': cmd, 'body': bytearray(), 'length': None, 'number': '', 'stat': 2}
        if not self.values['CMGF'][0]:
            e['length'], e['stat'] = self.number(args, 0), self.number(args, 1, 2)
        else:
            e['number'] = self.string(args, 0, '' if cmd == 'CMGW' else None)
            stat = self.string(args, 2, STATS[2]).upper()
            if stat not in STATS:
                raise Fail('+CMS ERROR: 302')
            e['stat'] = STATS.index(stat)
        self.entry = e
        self.send('\r\n> ')

    def message_done(self, e):
        """Sends (+CMGS) or stores (+CMGW) the message ended by Ctrl-Z; gives the information line."""
        body = e['body'].decode('latin-1')
        if e['length'] is None:
            number, text = e['number'], self.from_te(body, True)
        else:
            try:
                number, text = read_submit(body.strip(), e['length'])
            except (ValueError, IndexError, UnicodeDecodeError):
                raise Fail('+CMS ERROR: 304')
        shown = text.replace('\n', '\\n')
        if e['cmd'] == 'CMGS':
            self.mr = (self.mr + 1) % 256
            say('SMS', number, shown)
            return '+CMGS: %d' % self.mr
        store = self.stores[self.cpms[1]]
        if None not in store:
            raise Fail('+CMS ERROR: 322')
        i = store.index(None)
        store[i] = dict(stat=e['stat'], number=number, text=text, time=when(None))
        say('STORED', self.cpms[1], i + 1, number, shown)
        return '+CMGW: %d' % (i + 1)

    # ---- the phone's side ----
    def indicate(self, indicator, value):
        if self.values['CMER'][0] and self.values['CMER'][3]:
            self.unsolicited('+CIEV: %d,%d' % (indicator, value))

    def key(self, key, pressed):
        if self.values['CMER'][0] and self.values['CMER'][1]:
            self.unsolicited('+CKEV: %s,%d' % (key, pressed))

    def ring(self):
        self.unsolicited('+CRING: VOICE' if self.values['CRC'][0] else 'RING')
        number = self.call['number']
        if self.values['CLIP'][0] and number:
            self.unsolicited('+CLIP: "%s",%d' % (number, toa(number)))
        self.next_ring = time.monotonic() + RING_INTERVAL

    def log_call(self, book, number):
        """Puts a call first in the call list book (DC dialled, RC received, MC missed) when the phone has it."""
        if book in self.books and number:
            names = [e[1] for b in self.books.values() for e in b if e and e[0] == number]
            self.books[book].insert(0, [number, names[0] if names else ''])
            self.books[book].pop()

    def deliver(self, number, text):
        name = self.cpms[2]
        store = self.stores[name]
        if None not in store:
            return say('?', 'SMS store', name, 'is full')
        i = store.index(None)
        store[i] = dict(stat=0, number=number, text=text.replace('\\n', '\n'), time=when(None))
        if self.values['CNMI'][0] and self.values['CNMI'][1]:
            self.unsolicited('+CMTI: "%s",%d' % (name, i + 1))

    def command(self, line):
        """One line from standard input."""
        words = line.split(None, 2)
        cmd, args = (words[0].lower(), words[1:]) if words else ('', [])
        state = self.call['state'] if self.call else None
        if cmd == 'ring' and not self.call:
            self.call = {'state': 'ringing', 'number': args[0] if args else '', 'dir': 1}
            self.ring()
        elif cmd == 'pickup' and state == 'dialling':
            self.call['state'] = 'active'
            self.indicate(8, 1)
        elif cmd == 'hangup' and state:
            if state == 'ringing':
                self.log_call('MC', self.call['number'])
            else:
                self.unsolicited('NO CARRIER')
                if state == 'active':
                    self.indicate(8, 0)
            self.call = None
        elif cmd == 'sms' and len(args) == 2:
            self.deliver(*args)
        elif cmd in ('key', 'press', 'release') and len(args) == 1:
            if cmd != 'release':
                self.key(args[0], 1)
            if cmd != 'press':
                self.key(args[0], 0)
        elif cmd == 'signal' and args and args[0].isdigit() and (int(args[0]) < 32 or args[0] == '99'):
            self.signal = int(args[0])
            self.indicate(2, 0 if self.signal == 99 else min(4, round(self.signal / 6.6)))
        elif cmd == 'battery' and args and args[0].isdigit() and int(args[0]) <= 100:
            self.battery = int(args[0])
            self.indicate(1, round(self.battery * 7 / 100))
        elif cmd == 'charger' and args in (['on'], ['off']):
            self.charger = args[0] == 'on'
            self.indicate(4, 2 if self.charger else 1)
        elif cmd == 'quit':
            raise SystemExit
        elif cmd in ('ring', 'pickup', 'hangup', 'sms', 'key', 'press', 'release', 'signal', 'battery', 'charger'):
            say('?', 'not now:', line)
        elif cmd:
            say('?', HELP)
        self.flush()

    def loop(self):
        pending = b''
        while True:
            ringing = self.call and self.call['state'] == 'ringing'
            wait = max(0, self.next_ring - time.monotonic()) if ringing else None
            ready = select.select([self.master, 0], [], [], wait)[0]
            if self.master in ready:
                self.feed(os.read(self.master, 4096))
            if 0 in ready:
                data = os.read(0, 4096)
                if not data:
                    return
                pending += data
                while b'\n' in pending:
                    line, pending = pending.split(b'\n', 1)
                    self.command(line.decode('utf-8', 'replace').strip())
            if self.call and self.call['state'] == 'ringing' and time.monotonic() >= self.next_ring:
                self.ring()
                self.flush()


def main():
    parser = argparse.ArgumentParser(description='Stand-in phone on a pseudo-terminal.')
    parser.add_argument('--link', required=True, help='path of the symlink to the device')
    parser.add_argument('--state', help='seed file (JSON) with the starting state')
    parser.add_argument('--pin', help='SIM PIN the phone asks for (+CPIN: SIM PIN) until it is given')
    options = parser.parse_args()
    seed = {}
    if options.state:
        with open(options.state, encoding='utf-8') as f:
            seed = json.load(f)
    phone = Phone(seed, options.pin)
    phone.master, slave = os.openpty()
    tty.setraw(slave)
    os.set_blocking(phone.master, False)
    device = os.ttyname(slave)
    if os.path.islink(options.link):
        os.unlink(options.link)
    os.symlink(device, options.link)
    for s in (signal.SIGTERM, signal.SIGHUP):
        signal.signal(s, lambda *_: sys.exit(0))
    say(device)
    try:
        phone.loop()
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(options.link) and os.readlink(options.link) == device:
            os.unlink(options.link)


if __name__ == '__main__':
    main()
