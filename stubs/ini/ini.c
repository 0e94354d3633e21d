/*
 * Stands in for the Windows INI-file functions of kernel32 (GetPrivateProfileString,
 * GetPrivateProfileSection, GetPrivateProfileSectionNames, WritePrivateProfileString), which
 * cIniFile (CharSet.Unicode: the 'W' names, UTF-16 strings) and BrowserCleaner's cReadINI
 * (CharSet.Ansi: the 'A' names, UTF-8 strings under Mono) import. The program's config maps
 * kernel32 to this library with a dllmap. Built with the machine's cc by stubs/Stubs.csproj.
 * Rules kept: section and key names match without regard to case and surrounding blanks;
 * a missing key gives the default; lists are NUL-separated and end in a double NUL; a value
 * that does not fit is cut at size-1 characters, a list at size-2; a NULL value deletes the
 * key and a NULL key deletes the section. Files are read as UTF-8 (or UTF-16 with a BOM).
 * It also gives kernel32's GetSystemTime, which cRegistrySettings calls to fill a SYSTEMTIME,
 * and the WOW64 file-system redirection pair that cStartupManager calls.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <stdint.h>
#include <time.h>
#include <sys/time.h>

typedef uint16_t wchar16;

typedef struct { char **lines; int count; int crlf; int bom; } IniFile;

/* ---- UTF-8 / UTF-16 ---- */

static char *utf16_to_utf8(const wchar16 *w)
{
	size_t n = 0, i, o = 0;
	char *s;
	if (!w) return NULL;
	while (w[n]) n++;
	s = malloc(n * 3 + 1);
	for (i = 0; i < n; i++) {
		uint32_t c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
		if (c < 0x80) s[o++] = (char)c;
		else if (c < 0x800) { s[o++] = 0xC0 | (c >> 6); s[o++] = 0x80 | (c & 0x3F); }
		else if (c < 0x10000) { s[o++] = 0xE0 | (c >> 12); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
		else { s[o++] = 0xF0 | (c >> 18); s[o++] = 0x80 | ((c >> 12) & 0x3F); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
	}
	s[o] = 0;
	return s;
}

/* Converts len bytes of UTF-8 to UTF-16; returns the number of units written to out (out may be NULL to count). */
static size_t utf8_to_utf16(const char *s, size_t len, wchar16 *out)
{
	size_t i = 0, o = 0;
	while (i < len) {
		unsigned char b = (unsigned char)s[i];
		uint32_t c;
		int extra = b < 0x80 ? 0 : b < 0xE0 ? 1 : b < 0xF0 ? 2 : 3;
		c = extra == 0 ? b : extra == 1 ? (b & 0x1F) : extra == 2 ? (b & 0x0F) : (b & 0x07);
		for (i++; extra > 0 && i < len; extra--, i++)
			c = (c << 6) | ((unsigned char)s[i] & 0x3F);
		if (c >= 0x10000) {
			if (out) { out[o] = 0xD800 + ((c - 0x10000) >> 10); out[o + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF); }
			o += 2;
		} else {
			if (out) out[o] = (wchar16)c;
			o++;
		}
	}
	return o;
}

/* ---- the file ---- */

static char *native_path(const char *p)
{
	char *s = strdup(p), *c;
	for (c = s; *c; c++) if (*c == '\\') *c = '/';
	return s;
}

static void ini_load(const char *path, IniFile *ini)
{
	FILE *f;
	char *data = NULL, *text, *p;
	long size = 0;
	memset(ini, 0, sizeof(*ini));
	ini->crlf = 1;
	f = fopen(path, "rb");
	if (!f) return;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	data = malloc(size + 2);
	size = (long)fread(data, 1, size, f);
	fclose(f);
	data[size] = data[size + 1] = 0;
	text = data;
	if (size >= 2 && (unsigned char)data[0] == 0xFF && (unsigned char)data[1] == 0xFE) {
		/* UTF-16LE with a BOM */
		size_t n = (size - 2) / 2, i;
		wchar16 *w = malloc((n + 1) * sizeof(wchar16));
		for (i = 0; i < n; i++) w[i] = (wchar16)((unsigned char)data[2 + 2 * i] | ((unsigned char)data[3 + 2 * i] << 8));
		w[n] = 0;
		text = utf16_to_utf8(w);
		free(w);
	} else if (size >= 3 && !memcmp(data, "\xEF\xBB\xBF", 3)) {
		ini->bom = 1;
		text = data + 3;
	}
	ini->crlf = strstr(text, "\r\n") != NULL || !*text;
	for (p = text; *p; ) {
		char *e = p;
		while (*e && *e != '\n') e++;
		ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof(char *));
		ini->lines[ini->count] = strndup(p, e - p);
		{ size_t l = strlen(ini->lines[ini->count]); if (l && ini->lines[ini->count][l - 1] == '\r') ini->lines[ini->count][l - 1] = 0; }
		ini->count++;
		p = *e ? e + 1 : e;
	}
	if (text != data && text != data + 3) free(text);
	free(data);
}

static int ini_save(const char *path, IniFile *ini)
{
	int i;
	FILE *f = fopen(path, "wb");
	if (!f) return 0;
	if (ini->bom) fputs("\xEF\xBB\xBF", f);
	for (i = 0; i < ini->count; i++) {
		fputs(ini->lines[i], f);
		fputs(ini->crlf ? "\r\n" : "\n", f);
	}
	return fclose(f) == 0;
}

static void ini_free(IniFile *ini)
{
	int i;
	for (i = 0; i < ini->count; i++) free(ini->lines[i]);
	free(ini->lines);
}

static void ini_insert(IniFile *ini, int at, char *line)
{
	ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof(char *));
	memmove(ini->lines + at + 1, ini->lines + at, (ini->count - at) * sizeof(char *));
	ini->lines[at] = line;
	ini->count++;
}

static void ini_remove(IniFile *ini, int at, int n)
{
	int i;
	for (i = at; i < at + n; i++) free(ini->lines[i]);
	memmove(ini->lines + at, ini->lines + at + n, (ini->count - at - n) * sizeof(char *));
	ini->count -= n;
}

/* ---- line parsing ---- */

/* The trimmed span [*b, *e) of s. */
static void trim(const char *s, const char **b, const char **e)
{
	const char *x = s, *y = s + strlen(s);
	while (*x && isspace((unsigned char)*x)) x++;
	while (y > x && isspace((unsigned char)y[-1])) y--;
	*b = x; *e = y;
}

static int same(const char *a, size_t alen, const char *name)
{
	const char *b, *e;
	trim(name, &b, &e);
	if ((size_t)(e - b) != alen) return 0;
	return strncasecmp(a, b, alen) == 0;
}

/* If the line is a section header, gives its name span and returns 1. */
static int section_of(const char *line, const char **b, size_t *len)
{
	const char *s, *e, *close;
	trim(line, &s, &e);
	if (s == e || *s != '[') return 0;
	close = memchr(s, ']', e - s);
	if (!close) close = e;
	s++;
	while (s < close && isspace((unsigned char)*s)) s++;
	while (close > s && isspace((unsigned char)close[-1])) close--;
	*b = s; *len = close - s;
	return 1;
}

static int is_entry(const char *line)
{
	const char *b, *e;
	trim(line, &b, &e);
	return b != e && *b != ';';
}

/* Key span of an entry line (the part before '=', or the whole line). */
static void key_of(const char *line, const char **b, size_t *len)
{
	const char *s, *e, *eq;
	trim(line, &s, &e);
	eq = memchr(s, '=', e - s);
	if (eq) { e = eq; while (e > s && isspace((unsigned char)e[-1])) e--; }
	*b = s; *len = e - s;
}

/* Index of the first header line of the named section, or -1; *end gets the index after its last line. */
static int find_section(IniFile *ini, const char *section, int *end)
{
	int i, j;
	for (i = 0; i < ini->count; i++) {
		const char *b; size_t len;
		if (section_of(ini->lines[i], &b, &len) && same(b, len, section)) {
			for (j = i + 1; j < ini->count; j++)
				if (section_of(ini->lines[j], &b, &len)) break;
			*end = j;
			return i;
		}
	}
	return -1;
}

static int find_key(IniFile *ini, int from, int to, const char *key)
{
	int i;
	for (i = from; i < to; i++) {
		const char *b; size_t len;
		if (!is_entry(ini->lines[i])) continue;
		key_of(ini->lines[i], &b, &len);
		if (same(b, len, key)) return i;
	}
	return -1;
}

/* ---- results (built in UTF-8, handed out as UTF-8 or UTF-16) ---- */

typedef struct { char *s; size_t len; } Buf;

static void buf_add(Buf *r, const char *s, size_t n, int nul)
{
	r->s = realloc(r->s, r->len + n + 2);
	memcpy(r->s + r->len, s, n);
	r->len += n;
	if (nul) r->s[r->len++] = 0;
}

/* Copies a single value (at most size-1 units and a NUL) or a NUL-separated list ending in a
 * double NUL (cut at size-2 units when it does not fit); returns the units copied. */
static unsigned int hand_out(const Buf *r, void *out, unsigned int size, int wide, int list)
{
	size_t n, cut;
	wchar16 *w = NULL;
	if (!out || size == 0) return 0;
	if (wide) {
		n = utf8_to_utf16(r->s, r->len, NULL);
		w = malloc((n + 1) * sizeof(wchar16));
		utf8_to_utf16(r->s, r->len, w);
	} else n = r->len;
	if (!list) {
		cut = n < size - 1 ? n : size - 1;
	} else if (n + 1 <= size) {
		cut = n;
	} else {
		cut = size >= 2 ? size - 2 : 0;
	}
	if (wide) {
		memcpy(out, w, cut * sizeof(wchar16));
		((wchar16 *)out)[cut] = 0;
		if (list && cut + 1 < size) ((wchar16 *)out)[cut + 1] = 0;
	} else {
		memcpy(out, r->s, cut);
		((char *)out)[cut] = 0;
		if (list && cut + 1 < size) ((char *)out)[cut + 1] = 0;
	}
	free(w);
	return (unsigned int)cut;
}

static unsigned int get_string(const char *section, const char *key, const char *def, void *out, unsigned int size, const char *file, int wide)
{
	IniFile ini;
	Buf r = { NULL, 0 };
	unsigned int n;
	int list = section == NULL || key == NULL;
	char *path = native_path(file ? file : "");
	ini_load(path, &ini);
	if (section == NULL) {
		int i;
		for (i = 0; i < ini.count; i++) {
			const char *b; size_t len;
			if (section_of(ini.lines[i], &b, &len)) buf_add(&r, b, len, 1);
		}
	} else {
		int end, at = find_section(&ini, section, &end), k = -1;
		if (key == NULL && at >= 0) {
			int i;
			for (i = at + 1; i < end; i++) {
				const char *b; size_t len;
				if (!is_entry(ini.lines[i])) continue;
				key_of(ini.lines[i], &b, &len);
				buf_add(&r, b, len, 1);
			}
		} else if (key != NULL) {
			if (at >= 0) k = find_key(&ini, at + 1, end, key);
			if (k >= 0 && strchr(ini.lines[k], '=')) {
				const char *b, *e;
				trim(strchr(ini.lines[k], '=') + 1, &b, &e);
				/* a value in matching quotes is handed out without them */
				if (e - b >= 2 && (*b == '"' || *b == '\'') && e[-1] == *b) { b++; e--; }
				buf_add(&r, b, e - b, 0);
			} else if (k < 0 && def) {
				const char *b = def, *e = def + strlen(def);
				while (e > b && isspace((unsigned char)e[-1])) e--;
				buf_add(&r, b, e - b, 0);
			}
		}
	}
	if (!r.s) buf_add(&r, "", 0, 0);
	n = hand_out(&r, out, size, wide, list);
	free(r.s);
	ini_free(&ini);
	free(path);
	return n;
}

static unsigned int get_section(const char *section, void *out, unsigned int size, const char *file, int wide)
{
	IniFile ini;
	Buf r = { NULL, 0 };
	unsigned int n;
	int end, at, i;
	char *path = native_path(file ? file : "");
	ini_load(path, &ini);
	at = section ? find_section(&ini, section, &end) : -1;
	for (i = at + 1; at >= 0 && i < end; i++) {
		const char *b, *e, *eq;
		if (!is_entry(ini.lines[i])) continue;
		trim(ini.lines[i], &b, &e);
		eq = memchr(b, '=', e - b);
		if (eq) {
			const char *kb = b, *ke = eq, *vb = eq + 1;
			while (ke > kb && isspace((unsigned char)ke[-1])) ke--;
			while (vb < e && isspace((unsigned char)*vb)) vb++;
			buf_add(&r, kb, ke - kb, 0);
			buf_add(&r, "=", 1, 0);
			buf_add(&r, vb, e - vb, 1);
		} else buf_add(&r, b, e - b, 1);
	}
	if (!r.s) buf_add(&r, "", 0, 0);
	n = hand_out(&r, out, size, wide, 1);
	free(r.s);
	ini_free(&ini);
	free(path);
	return n;
}

static int write_string(const char *section, const char *key, const char *value, const char *file)
{
	IniFile ini;
	int end, at, ok = 1;
	char *path, *line;
	if (!section || !file) return 0;
	path = native_path(file);
	ini_load(path, &ini);
	at = find_section(&ini, section, &end);
	if (key == NULL) {
		if (at >= 0) ini_remove(&ini, at, end - at);
	} else {
		int k = at >= 0 ? find_key(&ini, at + 1, end, key) : -1;
		if (value == NULL) {
			if (k >= 0) ini_remove(&ini, k, 1);
		} else {
			line = malloc(strlen(key) + strlen(value) + 2);
			sprintf(line, "%s=%s", key, value);
			if (k >= 0) {
				free(ini.lines[k]);
				ini.lines[k] = line;
			} else if (at >= 0) {
				/* after the last entry of the section, before its trailing blank lines */
				int last = end;
				while (last > at + 1 && !is_entry(ini.lines[last - 1]) && ini.lines[last - 1][strspn(ini.lines[last - 1], " \t")] == 0) last--;
				ini_insert(&ini, last, line);
			} else {
				char *head = malloc(strlen(section) + 3);
				sprintf(head, "[%s]", section);
				ini_insert(&ini, ini.count, head);
				ini_insert(&ini, ini.count, line);
			}
		}
	}
	ok = ini_save(path, &ini);
	ini_free(&ini);
	free(path);
	return ok;
}

/* ---- exported names ---- */

unsigned int GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *ret, unsigned int size, const char *file)
{
	return get_string(section, key, def, ret, size, file, 0);
}

unsigned int GetPrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *def, wchar16 *ret, unsigned int size, const wchar16 *file)
{
	char *s = utf16_to_utf8(section), *k = utf16_to_utf8(key), *d = utf16_to_utf8(def), *f = utf16_to_utf8(file);
	unsigned int n = get_string(s, k, d, ret, size, f, 1);
	free(s); free(k); free(d); free(f);
	return n;
}

unsigned int GetPrivateProfileSectionA(const char *section, char *ret, unsigned int size, const char *file)
{
	return get_section(section, ret, size, file, 0);
}

unsigned int GetPrivateProfileSectionW(const wchar16 *section, wchar16 *ret, unsigned int size, const wchar16 *file)
{
	char *s = utf16_to_utf8(section), *f = utf16_to_utf8(file);
	unsigned int n = get_section(s, ret, size, f, 1);
	free(s); free(f);
	return n;
}

unsigned int GetPrivateProfileSectionNamesA(char *ret, unsigned int size, const char *file)
{
	return get_string(NULL, NULL, NULL, ret, size, file, 0);
}

unsigned int GetPrivateProfileSectionNamesW(wchar16 *ret, unsigned int size, const wchar16 *file)
{
	char *f = utf16_to_utf8(file);
	unsigned int n = get_string(NULL, NULL, NULL, ret, size, f, 1);
	free(f);
	return n;
}

/* Returns a 64-bit nonzero on success, so that both a BOOL and a long declaration read it right. */
long WritePrivateProfileStringA(const char *section, const char *key, const char *value, const char *file)
{
	return write_string(section, key, value, file);
}

long WritePrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *value, const wchar16 *file)
{
	char *s = utf16_to_utf8(section), *k = utf16_to_utf8(key), *v = utf16_to_utf8(value), *f = utf16_to_utf8(file);
	long ok = write_string(s, k, v, f);
	free(s); free(k); free(v); free(f);
	return ok;
}

/* ---- GetSystemTime: the current time in UTC as a SYSTEMTIME (eight 16-bit fields) ---- */

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;

void GetSystemTime(SYSTEMTIME *st)
{
	struct timeval tv;
	struct tm tm;
	gettimeofday(&tv, NULL);
	gmtime_r(&tv.tv_sec, &tm);
	st->wYear = tm.tm_year + 1900;
	st->wMonth = tm.tm_mon + 1;
	st->wDayOfWeek = tm.tm_wday;
	st->wDay = tm.tm_mday;
	st->wHour = tm.tm_hour;
	st->wMinute = tm.tm_min;
	st->wSecond = tm.tm_sec;
	st->wMilliseconds = tv.tv_usec / 1000;
}

/* ---- Wow64Disable/RevertWow64FsRedirection: this system redirects no paths, so there is
   nothing to turn off or back on; both succeed, and the old value is NULL ---- */

int Wow64DisableWow64FsRedirection(void **oldValue)
{
	*oldValue = NULL;
	return 1;
}

int Wow64RevertWow64FsRedirection(void *oldValue)
{
	return 1;
}
