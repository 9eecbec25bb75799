#!/usr/bin/env python3
"""Stand-in for the game's online highscore server. Usage: highscores.py PORT
addscore.php?name&score&hash stores the score when hash = md5(name + score + the game's key);
display.php answers the scores best first, one "name score" a line. The game reaches it as its
HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the game's own URLs stay as they are."""
import hashlib
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

KEY = "YOUR_SECRET_KEY"
scores = []


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        if url.path.endswith("/addscore.php"):
            name, score = query.get("name", ""), query.get("score", "")
            if query.get("hash") != hashlib.md5((name + score + KEY).encode()).hexdigest() or not score.lstrip("-").isdigit():
                return self.answer(403, "wrong hash")
            scores.append((name, int(score)))
            return self.answer(200, "")
        if url.path.endswith("/display.php"):
            return self.answer(200, "".join(f"{n} {s}\n" for n, s in sorted(scores, key=lambda p: -p[1])))
        self.answer(404, "not found")

    def answer(self, code, body):
        data = body.encode()
        self.send_response(code)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
