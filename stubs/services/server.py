# Stand-in for the maker's web services (updates, tickets, pings), written from the callers in 007.
"""Serves on 127.0.0.1, plain HTTP, one port: python3 server.py [port] (or WEBMINER_SERVICES_PORT, default 5080).

GET  /api/version-info                      the release in version-info.json (WEBMINER_VERSION_INFO overrides the file)
POST /api/ticket/create                     form fields of ZendeskTicketModel; recorded, 201 Created (400 when RequesterEmail, Subject or Description is blank)
POST /api/ping                              form licenseKey, ipv4address; recorded, 200 OK

Records are JSON lines under WEBMINER_SERVICES_DATA, or runtime/ beside this script (git-ignored).
"""
import json
import os
import signal
import sys
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
VERSION_FILE = os.environ.get("WEBMINER_VERSION_INFO") or os.path.join(HERE, "version-info.json")
DATA_DIR = os.environ.get("WEBMINER_SERVICES_DATA") or os.path.join(HERE, "runtime")
TICKET_REQUIRED = ("RequesterEmail", "Subject", "Description")


def record(name, entry):
    """Appends one JSON line to DATA_DIR/name."""
    os.makedirs(DATA_DIR, exist_ok=True)
    entry = dict(entry, received=datetime.now(timezone.utc).isoformat())
    with open(os.path.join(DATA_DIR, name), "a", encoding="utf-8") as f:
        f.write(json.dumps(entry) + "\n")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers the client's Expect: 100-continue at once

    def answer(self, status, body=None):
        # The posts' answers carry no body: their callers read only the status.
        data = b"" if body is None else json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def form(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("ascii", "replace")
        return {k: v[-1] for k, v in parse_qs(body, keep_blank_values=True).items()}

    def do_GET(self):
        path = urlsplit(self.path).path
        if path == "/api/version-info":
            with open(VERSION_FILE, encoding="utf-8") as f:
                release = {k: v for k, v in json.load(f).items() if not k.startswith("_")}
            self.answer(200, release)
        else:
            self.answer(404, {"error": "not found"})

    def do_POST(self):
        path = urlsplit(self.path).path
        if path == "/api/ticket/create":
            fields = self.form()
            missing = [k for k in TICKET_REQUIRED if not fields.get(k, "").strip()]
            if missing:
                self.log_message("ticket refused, missing %s", ", ".join(missing))
                self.answer(400)
                return
            ticket = {k: fields.get(k, "") for k in ("Name", "RequesterEmail", "Subject", "Type", "Description")}
            record("tickets.jsonl", ticket)
            self.answer(201)
        elif path == "/api/ping":
            fields = self.form()
            record("pings.jsonl", {k: fields.get(k, "") for k in ("licenseKey", "ipv4address")})
            self.answer(200)
        else:
            self.answer(404, {"error": "not found"})


def main():
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("WEBMINER_SERVICES_PORT", 5080))
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == "__main__":
    main()
