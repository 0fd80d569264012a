# Stand-in for the text-to-MP3 web service (texttomp3api.txt points at it). A GET with `text`
# and `lang` (the voice language) answers with an MP3 of that text: espeak-ng speaks it
# to WAV, lame encodes it. Listens on 127.0.0.1, port from the first argument (default 18081).
import subprocess, sys, tempfile, os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        q = parse_qs(urlparse(self.path).query)
        text = q.get("text", [""])[0]
        lang = q.get("lang", ["en"])[0].strip().split("-")[0] or "en"
        with tempfile.TemporaryDirectory() as d:
            txt, wav = os.path.join(d, "t.txt"), os.path.join(d, "t.wav")
            with open(txt, "w", encoding="utf-8") as fh:
                fh.write(text)
            subprocess.run(["espeak-ng", "-v", lang, "-f", txt, "-w", wav], check=True)
            mp3 = subprocess.run(["lame", "--quiet", wav, "-"], check=True, capture_output=True).stdout
        self.send_response(200)
        self.send_header("Content-Type", "audio/mpeg")
        self.send_header("Content-Length", str(len(mp3)))
        self.end_headers()
        self.wfile.write(mp3)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18081), Handler).serve_forever()
