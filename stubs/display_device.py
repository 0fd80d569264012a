#!/usr/bin/env python3
"""Stand-in for the HTTP customer displays (wifijpgApi, wifijpgApi1, AndroidApi): a plain device
that takes every upload and GET on 127.0.0.1 and keeps what it got in a folder.

Each request becomes <n>.request (request line, headers, blank line, body); each file part of a
multipart upload is also kept as <n>-<file name>. Every request is answered 200 "ok".
Usage: display_device.py PORT FOLDER
"""
import email.parser
import http.server
import itertools
import os
import sys

counter = itertools.count(1)


class Device(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        self.keep(b"")

    def do_POST(self):
        self.keep(self.rfile.read(int(self.headers.get("Content-Length", 0))))

    def keep(self, body):
        n = "%06d" % next(counter)
        with open(os.path.join(folder, n + ".request"), "wb") as f:
            f.write(("%s %s\n%s\n" % (self.command, self.path, self.headers)).encode() + body)
        ctype = self.headers.get("Content-Type", "")
        if ctype.startswith("multipart/"):
            message = email.parser.BytesParser().parsebytes(b"Content-Type: " + ctype.encode() + b"\r\n\r\n" + body)
            for part in message.walk():
                if part.get_filename():
                    with open(os.path.join(folder, n + "-" + os.path.basename(part.get_filename())), "wb") as f:
                        f.write(part.get_payload(decode=True))
        self.send_response(200)
        self.send_header("Content-Length", "2")
        self.end_headers()
        self.wfile.write(b"ok")


if __name__ == "__main__":
    folder = sys.argv[2]
    os.makedirs(folder, exist_ok=True)
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Device).serve_forever()
