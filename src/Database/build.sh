#!/bin/sh
# Rebuilds Database.zip (shipped as cGlobal.DATABASE_FILENAME) from Spyware.sql: needs sqlite3 and python3.
set -e
cd "$(dirname "$0")"
rm -f /tmp/spyware.dt3 && sqlite3 /tmp/spyware.dt3 < Spyware.sql
python3 -c "
import zipfile
z = zipfile.ZipFile('Database.zip', 'w', zipfile.ZIP_DEFLATED)
i = zipfile.ZipInfo('spyware.dt3', date_time=(2026, 12, 1, 0, 0, 0)); i.compress_type = zipfile.ZIP_DEFLATED; i.external_attr = 0o644 << 16
z.writestr(i, open('/tmp/spyware.dt3', 'rb').read()); z.close()"
rm -f /tmp/spyware.dt3
