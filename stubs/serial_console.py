#!/usr/bin/env python3
"""Stand-in for the console tool that ConsoleCall starts (installed beside the program as
SerialConsole.exe by stubs/serial-up). Usage: SerialConsole.exe PORT BAUD FILE TYPE A B.

It writes FILE to the serial port PORT at BAUD: for TYPE "chunk" in pieces of B bytes with A ms
between them, else whole after A ms, then waits B ms before closing the port.
"""
import os, sys, termios, time, tty

port, baud, path, kind, a, b = sys.argv[1:7]
if not os.path.exists(path):
    path = path.replace("\\", "/")  # the program names its files with Windows separators
data = open(path, "rb").read()
fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
tty.setraw(fd)
if hasattr(termios, "B" + baud):
    attrs = termios.tcgetattr(fd)
    attrs[4] = attrs[5] = getattr(termios, "B" + baud)
    termios.tcsetattr(fd, termios.TCSANOW, attrs)


def send(piece):
    while piece:
        piece = piece[os.write(fd, piece):]


if kind == "chunk":
    for i in range(0, len(data), int(b)):
        send(data[i:i + int(b)])
        time.sleep(int(a) / 1000)
else:
    time.sleep(int(a) / 1000)
    send(data)
    time.sleep(int(b) / 1000)
termios.tcdrain(fd)
os.close(fd)
