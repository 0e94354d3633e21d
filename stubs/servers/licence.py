#!/usr/bin/env python3
"""Stand-in for the licence server (the vendor's, which cannot be had). It always refuses: every
key is answered as not active (status FRAUD, no expiry date). A request without a key is refused.
Usage: python3 licence.py [--port 58085]
"""
import argparse
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlparse, parse_qs


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlparse(self.path).query)
        code, body = (400, b"key missing\n") if not query.get("key") else (200, b"status=FRAUD\nexpiration=\n")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=58085)
    ThreadingHTTPServer(("127.0.0.1", parser.parse_args().port), Handler).serve_forever()
