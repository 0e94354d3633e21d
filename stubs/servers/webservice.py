#!/usr/bin/env python3
"""Stand-in for the program's web service (the vendor's server, which cannot be had).

Answers the SOAP calls that cAspManager and keyManager.Service make, on this machine, and keeps
what it receives in a folder, one file a call (a sample's bytes in a file of their own), so that a
run can see what arrived. A call whose compressed content does not decode is refused.
Usage: python3 webservice.py [--port 58084] [--store DIR]
"""
import argparse, base64, gzip, html, itertools, os, struct, threading
import xml.etree.ElementTree as ET
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler

NS = "http://tempuri.org/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
# operation -> the parameter that carries cStringCompression's text, and whether it has an sError
OPERATIONS = {
    "GetLogXmlIP_SL": ("sLog", True), "GetLogAV_SL": ("sLog", True),
    "GetActivationDetails": ("sDetails", True), "ReportFalsePostive": ("sReport", True),
    "SubmitSamples": ("sDetails", True), "SendFeedback": ("sFeedback", True),
    "InsertSecureKeyInformation": (None, False),
}
counter = itertools.count(1)
lock = threading.Lock()


def decompress(text):
    """cStringCompression.Decompress: base64 of the text's length (4 bytes) then its gzip."""
    raw = base64.b64decode(text, validate=True)
    (length,) = struct.unpack("<i", raw[:4])
    data = gzip.decompress(raw[4:])
    if len(data) != length:
        raise ValueError("length does not match")
    return data.decode("utf-8")


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s'
            '</soap:Body></soap:Envelope>' % (SOAP, body)).encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def fault(self, message):
        self.answer(500, envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s"
                                  "</faultstring></soap:Fault>" % html.escape(message)))

    def do_POST(self):
        data = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            call = ET.fromstring(data).find("{%s}Body" % SOAP)[0]
        except (ET.ParseError, TypeError, IndexError):
            return self.fault("not a SOAP request")
        op = call.tag.split("}")[-1]
        if op not in OPERATIONS:
            return self.fault("unknown operation " + op)
        params = {child.tag.split("}")[-1]: child.text or "" for child in call}
        compressed, has_error = OPERATIONS[op]
        ok, error, lines = True, "", []
        try:
            if compressed:
                params[compressed] = html.unescape(decompress(params.get(compressed, "")))
        except (ValueError, OSError, struct.error) as exc:
            ok, error = False, "malformed %s: %s" % (compressed, exc)
        if ok:
            with lock:
                n = next(counter)
            base = os.path.join(self.server.store, "%04d-%s" % (n, op))
            sample = params.pop("FileInBytes", None)
            if sample is not None:
                name = os.path.basename(params.get("sFileName", "").replace("\\", "/")) or "sample"
                with open("%s-%s" % (base, name), "wb") as f:
                    f.write(base64.b64decode(sample))
            with open(base + ".txt", "w", encoding="utf-8") as f:
                for key, value in params.items():
                    f.write("%s: %s\n" % (key, value))
        result = "<%sResult>%s</%sResult>" % (op, "true" if ok else "false", op)
        if has_error:
            result += "<sError>%s</sError>" % html.escape(error)
        self.answer(200, envelope('<%sResponse xmlns="%s">%s</%sResponse>' % (op, NS, result, op)))

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=58084)
    parser.add_argument("--store", default="webservice-received")
    args = parser.parse_args()
    os.makedirs(args.store, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.store = args.store
    server.serve_forever()
