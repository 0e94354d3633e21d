-- The signature database (EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware)), in its plainest form.
-- Built into the shipped archive with:  sqlite3 Spyware.dt3 < Spyware.sql  (then zipped, see README.md).
-- Spyware: one row per threat; SpywareName is stored through CUtils.EncryptString (each UTF-16 unit
-- inverted), as InitializeSpywareDetails reads it.
-- One table per signature type (cEnums.eDbType), as cUpdateInstall writes them: key = SpywareId,
-- value = the signatures: 8-byte little-endian values for hash tables, a comma list of
-- CUtils.EncryptString texts for text tables (Cookies, Registry, FilePathFIX, StrSetupSign, Safe*).
PRAGMA user_version = 1;
CREATE TABLE Spyware (SpywareId INTEGER PRIMARY KEY NOT NULL, ThreatLevel INTEGER NOT NULL, Category INTEGER NOT NULL, SpywareName TEXT NOT NULL);
CREATE TABLE Md5 (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE FilePaths (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE FileSignature (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE Folders (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE DigSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SetupSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE MD5Virus (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE Virus (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeMd5 (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeFilePaths (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeFolders (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeDigSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeSetupSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE Cookies (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE Registry (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE FilePathFIX (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE StrSetupSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeCookies (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeReg (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SafeStrSetupSign (key INTEGER PRIMARY KEY NOT NULL, value BLOB NOT NULL);
CREATE TABLE SpywareMaster (TypeID INTEGER PRIMARY KEY NOT NULL, TypeName TEXT, Status INTEGER, DateCreated TEXT, Info TEXT);
CREATE TABLE DatabaseProperties (DownLoadDate TEXT, UpdateVersion INTEGER, UpdateSize INTEGER, IsCompleteDatabase INTEGER);
CREATE TABLE InfoTable (Version_Id INTEGER PRIMARY KEY NOT NULL, Version_date TEXT);
CREATE TABLE YARARules (Version INTEGER, BinaryContent BLOB);

-- Version rows.
INSERT INTO InfoTable (Version_Id, Version_date) VALUES (1, '2026-12-01');
INSERT INTO DatabaseProperties (DownLoadDate, UpdateVersion, UpdateSize, IsCompleteDatabase) VALUES ('2026-12-01', 1, 0, 1);
INSERT INTO SpywareMaster (TypeID, TypeName, Status, DateCreated, Info) VALUES (1, 'Test file', 1, '2026-12-01', 'Anti-malware test files');

-- The one entry: the EICAR anti-malware test file, threat level 1, category 1, named "EICAR-Test-File".
-- Md5: ScanDll's Md5Signature of the file = CRC-64 of its MD5 text "44d88612fea8a8f36de82e1278abb02f".
INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (1, 1, 1, CAST(X'EFBEBAEFBEB6EFBEBCEFBEBEEFBEADEFBF92EFBEABEFBE9AEFBE8CEFBE8BEFBF92EFBEB9EFBE96EFBE93EFBE9A' AS TEXT));
INSERT INTO Md5 (key, value) VALUES (1, X'e24ae177c8625d42');

-- The signer white-list and the setup signatures start empty (one row each with no values).
INSERT INTO DigSign (key, value) VALUES (0, X'');
INSERT INTO SetupSign (key, value) VALUES (0, X'');
INSERT INTO StrSetupSign (key, value) VALUES (0, '');
