#!/usr/bin/env python3
"""Stand-in for the program's update server (the vendor's, which cannot be had).

Answers cUpdator's update request (any path but /files/..., with the query that UPDATE_PARAMS_BASIC
builds: product, appid, dbversion) with the INI reply it parses, worked out from what the folder
given holds and from the request:
  <name>.txt              an incremental (daily) update database (SQLite); its version is the
                          highest DatabaseProperties.UpdateVersion. Listed in [Optional] when newer
                          than the request's dbversion.
  <name>.ext              a complete signature database (SQLite); its version is the highest
                          DatabaseProperties.UpdateVersion. Listed as [DB1] when newer.
  <name>_<a.b.c.d>.exe    a program setup of that version; the newest one is the reply's
                          "component" (else the request's appid: nothing newer).
Databases are served packed, as cUpdator unpacks them: /files/<name>.zip, a zip archive (which the
program's archive library reads whatever the name) holding <name>.txt or <name>.ext, encrypted with
the program's archive password (traditional zip encryption). Every other file of the folder is
served as it is under /files/<name> (e.g. the YARA scan-path list). Names are matched without
regard to case (the program lower-cases the reply). Range requests are answered (resumed downloads).
Usage: python3 update.py [--port 58087] --folder DIR [--mandatory] [--open-in-browser]
"""
import argparse, hashlib, os, re, sqlite3, struct, threading, time, zlib
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlparse, parse_qs, unquote

SETUP = re.compile(r"^(.*)_(\d+(?:\.\d+){1,3})\.(exe|msi)$", re.I)
packed = {}
lock = threading.Lock()


def zip_encrypted(name, data, password, mtime):
    """A one-entry zip archive, deflated and encrypted with the traditional PKWARE cipher."""
    def crc_byte(crc, b):
        return zlib.crc32(bytes([b]), crc ^ 0xFFFFFFFF) ^ 0xFFFFFFFF
    keys = [0x12345678, 0x23456789, 0x34567890]
    def update(b):
        keys[0] = crc_byte(keys[0], b)
        keys[1] = ((keys[1] + (keys[0] & 0xFF)) * 134775813 + 1) & 0xFFFFFFFF
        keys[2] = crc_byte(keys[2], keys[1] >> 24)
    for b in password.encode("utf-8"):
        update(b)
    crc = zlib.crc32(data)
    comp = zlib.compressobj(9, zlib.DEFLATED, -15)
    body = comp.compress(data) + comp.flush()
    # The 12-byte header: 11 bytes from the content's hash (the same archive every time), then the
    # CRC's high byte, which the reader checks the password against.
    plain = hashlib.sha1(data).digest()[:11] + bytes([crc >> 24]) + body
    out = bytearray()
    for b in plain:
        t = keys[2] | 2
        out.append(b ^ (((t * (t ^ 1)) >> 8) & 0xFF))
        update(b)
    t = time.localtime(mtime)
    dtime = (t.tm_hour << 11) | (t.tm_min << 5) | (t.tm_sec // 2)
    ddate = ((t.tm_year - 1980) << 9) | (t.tm_mon << 5) | t.tm_mday
    fname = name.encode("utf-8")
    common = struct.pack("<HHHHHIII", 20, 1, 8, dtime, ddate, crc, len(out), len(data))
    local = b"PK\x03\x04" + common + struct.pack("<HH", len(fname), 0) + fname
    central = b"PK\x01\x02" + struct.pack("<H", 20) + common + struct.pack("<HHHHHII", len(fname), 0, 0, 0, 0, 0o644 << 16, 0) + fname
    end = b"PK\x05\x06" + struct.pack("<HHHHIIH", 0, 0, 1, 1, len(central), len(local) + len(out), 0)
    return local + bytes(out) + central + end


def db_version(path):
    con = sqlite3.connect("file:%s?mode=ro" % path, uri=True)
    try:
        return int(con.execute("SELECT ifnull(max(UpdateVersion), 0) FROM DatabaseProperties").fetchone()[0])
    finally:
        con.close()


class Handler(BaseHTTPRequestHandler):
    def entries(self):
        """name (lower case) -> (bytes, kind, version) of everything the folder offers."""
        result = {}
        for fname in sorted(os.listdir(args.folder)):
            path = os.path.join(args.folder, fname)
            if not os.path.isfile(path):
                continue
            stem, ext = os.path.splitext(fname.lower())
            st = os.stat(path)
            if ext in (".txt", ".ext"):
                key = (path, st.st_mtime_ns, st.st_size)
                with lock:
                    if key not in packed:
                        with open(path, "rb") as f:
                            packed[key] = (zip_encrypted(stem + ext, f.read(), args.password, st.st_mtime), db_version(path))
                    data, version = packed[key]
                result[stem + ".zip"] = (data, "optional" if ext == ".txt" else "complete", version)
            else:
                m = SETUP.match(fname)
                with open(path, "rb") as f:
                    data = f.read()
                result[fname.lower()] = (data, "setup" if m else "file", tuple(int(x) for x in m.group(2).split(".")) if m else None)
        return result

    def answer(self, code, body, ctype="text/plain", headers=()):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in headers:
            self.send_header(k, v)
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def do_HEAD(self):
        self.do_GET()

    def do_GET(self):
        url = urlparse(self.path)
        files = self.entries()
        if url.path.lower().startswith("/files/"):
            entry = files.get(unquote(url.path[7:]).lower())
            if entry is None:
                return self.answer(404, b"not found")
            return self.send_file(entry[0])
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        self.answer(200, self.reply(files, query).encode("utf-8"))

    def send_file(self, data):
        m = re.match(r"bytes=(\d+)-(\d*)$", self.headers.get("Range", ""))
        if not m:
            return self.answer(200, data, "application/octet-stream", [("Accept-Ranges", "bytes")])
        start, end = int(m.group(1)), int(m.group(2) or len(data) - 1)
        if start >= len(data):
            return self.answer(416, b"", headers=[("Content-Range", "bytes */%d" % len(data))])
        end = min(end, len(data) - 1)
        self.answer(206, data[start:end + 1], "application/octet-stream",
                    [("Content-Range", "bytes %d-%d/%d" % (start, end, len(data)))])

    def reply(self, files, query):
        base = "http://%s/files/" % self.headers.get("Host", "localhost:%d" % args.port)
        dbversion = int(query.get("dbversion", "0") or 0)
        def details(name, entry, suffix=""):
            return ["Version%s=%s" % (suffix, entry[2]), "URL%s=%s%s" % (suffix, base, name),
                    "FileSize%s=%d" % (suffix, len(entry[0])), "hashvalue%s=%s" % (suffix, hashlib.sha1(entry[0]).hexdigest())]
        setups = sorted((e[2], n) for n, e in files.items() if e[1] == "setup")
        complete = sorted((e[2], n) for n, e in files.items() if e[1] == "complete" and e[2] > dbversion)
        optional = sorted((e[2], n) for n, e in files.items() if e[1] == "optional" and e[2] > dbversion)
        lines = ["[Update]", "OldOrNewModelOfStructure=0"]
        if setups:
            version, name = setups[-1]
            lines += ["component=%s" % ".".join(map(str, version)), "URL=%s%s" % (base, name),
                      "FileSize=%d" % len(files[name][0]), "hashvalue=%s" % hashlib.sha1(files[name][0]).hexdigest(),
                      "OpenInBrowser=%d" % args.open_in_browser, "isMandatory=%d" % args.mandatory]
        else:
            lines.append("component=%s" % query.get("appid", ""))
        lines += ["DBCount=%d" % (1 if complete else 0), "DBVersion=%d" % (complete[-1][0] if complete else 0),
                  "IsPreScan=0", "IsWMPScan=0", "OptionalCount=%d" % len(optional)]
        if complete:
            lines += ["", "[DB1]"] + details(complete[-1][1], files[complete[-1][1]])
        if optional:
            lines += ["", "[Optional]"]
            for i, (version, name) in enumerate(optional, 1):
                lines += details(name, files[name], str(i))
        return "\r\n".join(lines) + "\r\n"

    def log_message(self, fmt, *a):
        pass


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=58087)
    p.add_argument("--folder", required=True)
    p.add_argument("--password", default="UUU uuu TTT ttt", help="the archive password cUpdator passes")
    p.add_argument("--mandatory", action="store_const", const=1, default=0)
    p.add_argument("--open-in-browser", action="store_const", const=1, default=0)
    args = p.parse_args()
    ThreadingHTTPServer(("localhost", args.port), Handler).serve_forever()
