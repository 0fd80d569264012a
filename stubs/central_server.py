#!/usr/bin/env python3
"""Stand-in for the central TMS server, which is outside this project.

Listens on 127.0.0.1 (port 18082, or the first argument) and holds the program's WebSocket link
(RFC 6455 framing written here: python3 has no WebSocket library on this machine):
  - a "connect" message is answered with IsResponse true when it carries a Key, else false;
  - a "ping" message is answered with a "ping" message (the program's pong);
  - WebSocket ping frames are answered with pong frames, a close frame with a close frame.
Control endpoints on the same port, for tests and manual runs:
  POST /send        the body (a whole server message, e.g. {"Action":"trans_status","Msg":...})
                    goes to every connected program; the reply is the number reached
  PUT  /files/NAME  stores the body, then served by GET /files/NAME (files the messages download)
"""
import base64
import hashlib
import json
import struct
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

GUID = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11"
links = {}  # socket -> lock guarding its writes
links_lock = threading.Lock()
files = {}


def send_frame(sock, data, opcode=1):
    if isinstance(data, str):
        data = data.encode("utf-8")
    n = len(data)
    if n < 126:
        head = struct.pack("!BB", 0x80 | opcode, n)
    elif n < 65536:
        head = struct.pack("!BBH", 0x80 | opcode, 126, n)
    else:
        head = struct.pack("!BBQ", 0x80 | opcode, 127, n)
    with links_lock:
        lock = links.get(sock) or threading.Lock()
    with lock:
        sock.sendall(head + data)


def read_frame(rfile):
    head = rfile.read(2)
    if len(head) < 2:
        return None, b""
    n = head[1] & 0x7F
    if n == 126:
        n = struct.unpack("!H", rfile.read(2))[0]
    elif n == 127:
        n = struct.unpack("!Q", rfile.read(8))[0]
    mask = rfile.read(4) if head[1] & 0x80 else b"\0\0\0\0"
    data = rfile.read(n)
    return head[0] & 0x0F, bytes(b ^ mask[i % 4] for i, b in enumerate(data))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, code, body=b"", ctype="text/plain"):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length", 0)))

    def do_GET(self):
        if self.headers.get("Upgrade", "").lower() == "websocket":
            return self.link()
        data = files.get(self.path)
        if data is None:
            return self.reply(404, b"not found")
        self.reply(200, data, "application/octet-stream")

    def do_PUT(self):
        files[self.path] = self.body()
        self.reply(200, b"stored")

    def do_POST(self):
        if self.path != "/send":
            return self.reply(404, b"not found")
        msg = self.body()
        with links_lock:
            socks = list(links)
        sent = 0
        for sock in socks:
            try:
                send_frame(sock, msg)
                sent += 1
            except OSError:
                pass
        self.reply(200, str(sent).encode())

    def link(self):
        key = self.headers.get("Sec-WebSocket-Key", "")
        accept = base64.b64encode(hashlib.sha1((key + GUID).encode()).digest()).decode()
        self.send_response_only(101, "Switching Protocols")
        self.send_header("Upgrade", "websocket")
        self.send_header("Connection", "Upgrade")
        self.send_header("Sec-WebSocket-Accept", accept)
        self.end_headers()
        self.wfile.flush()
        self.close_connection = True
        sock = self.connection
        try:
            while True:
                opcode, data = read_frame(self.rfile)
                if opcode is None or opcode == 8:
                    with links_lock:
                        links.pop(sock, None)
                    if opcode == 8:
                        send_frame(sock, data, 8)
                    return
                if opcode == 9:
                    send_frame(sock, data, 10)
                elif opcode == 1:
                    self.act(sock, json.loads(data.decode("utf-8")))
        except (OSError, ValueError) as e:
            self.log_message("link ended: %s", e)
        finally:
            with links_lock:
                links.pop(sock, None)

    def act(self, sock, msg):
        action = str(msg.get("Action") or "").strip().lower()
        self.log_message("from %s: %s", msg.get("PosName"), action)
        if action == "connect":
            accepted = bool(msg.get("Key"))
            if accepted:
                with links_lock:
                    links.setdefault(sock, threading.Lock())
            send_frame(sock, json.dumps({"Action": "connect", "IsResponse": accepted, "Msg": ""}))
        elif action == "ping":
            send_frame(sock, json.dumps({"Action": "ping", "IsResponse": True, "Msg": ""}))


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18082
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
