#!/usr/bin/env python3
"""Writes a daily signature update for update.py's folder (the vendor's update builder, which cannot
be had): an SQLite database with the tables cUpdateInstall merges, listing the given files by their
Md5 signature (as ScanDll computes it: CRC-64/XZ of the file's MD5 text) under a threat the
signature database knows (1: the shipped database's EICAR-Test-File).
Usage: python3 make_update.py --version 2 --out updates/spyware_2.txt [--threat 1] FILE...
"""
import argparse, hashlib, sqlite3, struct

CRC_TABLE = []
for i in range(256):
    c = i
    for _ in range(8):
        c = (c >> 1) ^ 0xC96C5795D7870F42 if c & 1 else c >> 1
    CRC_TABLE.append(c)


def md5_signature(path):
    crc = 0xFFFFFFFFFFFFFFFF
    for b in hashlib.md5(open(path, "rb").read()).hexdigest().encode("ascii"):
        crc = CRC_TABLE[(crc ^ b) & 0xFF] ^ (crc >> 8)
    return crc ^ 0xFFFFFFFFFFFFFFFF


p = argparse.ArgumentParser()
p.add_argument("--version", type=int, required=True)
p.add_argument("--out", required=True)
p.add_argument("--threat", type=int, default=1)
p.add_argument("files", nargs="+")
a = p.parse_args()
con = sqlite3.connect(a.out)
con.execute("CREATE TABLE SpywareMaster (TypeID INTEGER PRIMARY KEY, TypeName TEXT, Status INTEGER, DateCreated TEXT, Info TEXT)")
con.execute("CREATE TABLE DatabaseProperties (DownLoadDate TEXT, UpdateVersion INTEGER, UpdateSize INTEGER, IsCompleteDatabase INTEGER)")
for table in ("Md5 FilePaths FileSignature Folders DigSign SetupSign SafeMd5 SafeFilePaths SafeSign SafeFolders SafeDigSign SafeSetupSign").split():
    con.execute("CREATE TABLE %s (key INTEGER PRIMARY KEY, value BLOB)" % table)
for table in ("Registry Cookies StrSetupSign SafeReg SafeCookies SafeStrSetupSign").split():
    con.execute("CREATE TABLE %s (key INTEGER PRIMARY KEY, value TEXT)" % table)
con.execute("INSERT INTO SpywareMaster VALUES (1, 'Test file', 1, date('now'), 'Anti-malware test files')")
con.execute("INSERT INTO DatabaseProperties VALUES (date('now'), ?, 0, 0)", (a.version,))
con.execute("INSERT INTO Md5 VALUES (?, ?)", (a.threat, b"".join(struct.pack("<Q", md5_signature(f)) for f in a.files)))
con.commit()
con.close()
