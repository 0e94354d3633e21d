-- The signature database (EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware)), in its plainest form.
-- Built into the shipped archive with:  sqlite3 spyware.dt3 < Spyware.sql  (then zipped, see README.md).
-- Spyware: one row per threat; SpywareName is stored through CUtils.EncryptString (each UTF-16 unit
-- inverted), as InitializeSpywareDetails reads it.
-- One table per signature type (cEnums.eDbType), as cUpdateInstall writes them: key = SpywareId,
-- value = the signatures: 8-byte little-endian values for hash tables, a comma list of
-- CUtils.EncryptString texts for text tables (Cookies, Registry, FilePathFIX, StrSetupSign, Safe*).
-- Table names are lower case: cSQliteFunction.doesTableExist matches the name in lower case.
PRAGMA user_version = 1;
CREATE TABLE spyware (SpywareId INTEGER PRIMARY KEY NOT NULL, ThreatLevel INTEGER NOT NULL, Category INTEGER NOT NULL, SpywareName TEXT NOT NULL);
CREATE TABLE md5 (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE filepaths (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE filesignature (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE folders (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE digsign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE setupsign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE md5virus (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE virus (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safemd5 (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safefilepaths (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safesign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safefolders (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safedigsign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE safesetupsign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE cookies (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE registry (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE filepathfix (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE strsetupsign (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE safecookies (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE safereg (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE safestrsetupsign (key INTEGER PRIMARY KEY NOT NULL, value TEXT NOT NULL);
CREATE TABLE spywaremaster (TypeID INTEGER PRIMARY KEY NOT NULL, TypeName TEXT, Status INTEGER, DateCreated TEXT, Info TEXT);
CREATE TABLE databaseproperties (DownLoadDate TEXT, UpdateVersion INTEGER, UpdateSize INTEGER, IsCompleteDatabase INTEGER);
CREATE TABLE infotable (Version_Id INTEGER PRIMARY KEY NOT NULL, Version_date TEXT);
CREATE TABLE yararules (Version INTEGER, BinaryContent BLOB);

-- Version rows.
INSERT INTO infotable (Version_Id, Version_date) VALUES (1, '2026-12-01');
INSERT INTO databaseproperties (DownLoadDate, UpdateVersion, UpdateSize, IsCompleteDatabase) VALUES ('2026-12-01', 1, 0, 1);
INSERT INTO spywaremaster (TypeID, TypeName, Status, DateCreated, Info) VALUES (1, 'Test file', 1, '2026-12-01', 'Anti-malware test files');

-- The one entry: the EICAR anti-malware test file, threat level 1, category 1, named "EICAR-Test-File".
-- Md5: ScanDll's Md5Signature of the file = CRC-64 of its MD5 text "44d88612fea8a8f36de82e1278abb02f".
INSERT INTO spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (1, 1, 1, CAST(X'EFBEBAEFBEB6EFBEBCEFBEBEEFBEADEFBF92EFBEABEFBE9AEFBE8CEFBE8BEFBF92EFBEB9EFBE96EFBE93EFBE9A' AS TEXT));
INSERT INTO md5 (key, value) VALUES (1, X'e24ae177c8625d42');

-- The signer white-list and the setup signatures start empty (one row each with no values).
INSERT INTO digsign (key, value) VALUES (0, X'');
INSERT INTO setupsign (key, value) VALUES (0, X'');
INSERT INTO strsetupsign (key, value) VALUES (0, '');
