#!/usr/bin/env python3
"""Stand-in for the customer display on the serial port: a plain device on the far end of a socat
pty pair. Usage: serial_device.py TTY FOLDER.

It keeps each burst it receives (bytes followed by 50 ms of quiet) as FOLDER/NNNNN.bin. A burst
that announces a file (the JPEG or MP3 headers of DisPlayQR: `"jpg_size":N` / `"mp3_size":N`, or
`[start-sendfile]TICKS\\\\N` / `[Mp3sendFilestart-send]TICKS\\\\N`) is answered with "okjpg" or
"okmp3"; the next N bytes are kept as FOLDER/NNNNN.jpg or .mp3 and answered with "true". A file
that stops arriving for 6 s is kept as a burst. While FOLDER/noack exists it answers nothing and
waits for no file.
"""
import os, re, select, sys, time, tty

port, folder = sys.argv[1], sys.argv[2]
os.makedirs(folder, exist_ok=True)
fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
tty.setraw(fd)
names = [int(n.split(".")[0]) for n in os.listdir(folder) if n[:5].isdigit()]
seq = max(names, default=0)
header = re.compile(rb'(jpg|mp3)_size":(\d+)|\[(start-sendfile|Mp3sendFilestart-send)\]\d+\\+(\d+)')


def keep(data, ext):
    global seq
    seq += 1
    path = os.path.join(folder, "%05d.%s" % (seq, ext))
    with open(path + ".part", "wb") as f:
        f.write(data)
    os.rename(path + ".part", path)


def answer(text):
    if os.path.exists(os.path.join(folder, "noack")):
        return False
    os.write(fd, text.encode() + b"\r\n")
    return True


buf, want, ext, last = b"", 0, "", time.time()
while True:
    ready, _, _ = select.select([fd], [], [], 0.05)
    if ready:
        buf += os.read(fd, 65536)
        last = time.time()
        if want and len(buf) >= want:
            keep(buf[:want], ext)
            buf, want = buf[want:], 0
            answer("true")
        continue
    if want and time.time() - last > 6:
        want = 0
    if buf and not want:
        keep(buf, "bin")
        m = header.search(buf)
        buf = b""
        if m:
            ext = "mp3" if m.group(1) == b"mp3" or (m.group(3) or b"").startswith(b"Mp3") else "jpg"
            if answer("ok" + ext):
                want = int(m.group(2) or m.group(4))
