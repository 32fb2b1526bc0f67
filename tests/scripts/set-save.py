# Prepares a save for a run: sets settings in a binary Save.data (UserSettingsManager format: int count, then per
# setting a string name, a type byte 0 int / 1 bool / 2 float / 3 string, the value), or lists them without settings.
# Usage: python3 tests/scripts/set-save.py .documents/Save.data HasFinishTuto=true HeroUnlocked2=true
import struct, sys

def read_string(b, i):
	n = s = 0
	while True:
		c = b[i]; i += 1; n |= (c & 0x7f) << s; s += 7
		if c < 0x80:
			return b[i:i + n].decode('utf-8'), i + n

def write_string(s):
	d = s.encode('utf-8'); n = len(d); o = b''
	while True:
		c = n & 0x7f; n >>= 7; o += bytes([c | (0x80 if n else 0)])
		if not n:
			return o + d

b = open(sys.argv[1], 'rb').read(); i = 4; settings = {}
for _ in range(struct.unpack_from('<i', b)[0]):
	k, i = read_string(b, i); t = b[i]; i += 1
	if t == 3:
		settings[k], i = read_string(b, i)
	elif t == 1:
		settings[k] = b[i] != 0; i += 1
	else:
		settings[k] = struct.unpack_from('<i' if t == 0 else '<f', b, i)[0]; i += 4
if len(sys.argv) == 2:
	for k in sorted(settings):
		print(k, '=', settings[k])
	sys.exit()
for a in sys.argv[2:]:
	k, v = a.split('=')
	settings[k] = v == 'true' if v in ('true', 'false') else int(v) if v.lstrip('-').isdigit() else v
o = struct.pack('<i', len(settings))
for k, v in settings.items():
	o += write_string(k)
	if isinstance(v, bool): o += bytes([1, v])
	elif isinstance(v, int): o += bytes([0]) + struct.pack('<i', v)
	elif isinstance(v, float): o += bytes([2]) + struct.pack('<f', v)
	else: o += bytes([3]) + write_string(v)
open(sys.argv[1], 'wb').write(o)
