/*
 * Stand-in for GSEngine.dll, the native game engine library that the editor calls through
 * P/Invoke (Tables/TableWrapper.cs and GameObjects/GSEngine.cs). The engine is a host program and
 * is not rebuilt here: this plain C library exports the same functions with the same calling
 * convention (cdecl) and string types, so that the editor's code runs on Linux.
 *
 * - Tables (ext_*, UTF-16 strings as Mono passes LPWStr) are kept in memory, so every call returns
 *   what was set; they load and save in the table XML shape GameObjects/Table.Designer.cs mirrors
 *   (cells as <cell> elements of each row), write JSON, and import and export CSV.
 * - The engine functions (ANSI strings) do the least their callers need: a viewer version string,
 *   no OpenGL, no music, no zip (ZipFile fails, which the remote preview tolerates), an ADB
 *   listener that sees no devices. GetADBDevices' SAFEARRAY cannot be marshalled by Mono, which
 *   throws before the call; AdbConnector catches that and stops polling. With no adb, forwarding
 *   is taken as in place: the viewer is reached on this machine's port 52140; nothing is pushed.
 *
 * Built by the editor's build (003_DrataZo/DrataZo.csproj, off Windows): gcc -shared -fPIC -o
 * bin/libGSEngine.so GSEngine.c, copied beside the assemblies (Mono maps GSEngine.dll to it).
 */
#define _GNU_SOURCE
#include <locale.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wc; /* one UTF-16 unit */

enum { CTYPE_NOT_DEFINED, CTYPE_STRING, CTYPE_INT, CTYPE_REAL, CTYPE_BOOL, CTYPE_ANGLE, CTYPE_IMAGE, CTYPE_SOUND, CTYPE_COUNT };
static const char *type_names[CTYPE_COUNT] = { "undefined", "text", "integer", "real", "boolean", "angle", "image", "sound" };

/* ---------------------------------------------------------------- UTF-16 strings */

typedef struct { wc *p; size_t n, cap; } Buf;

static void buf_ch(Buf *b, wc c)
{
    if (b->n + 2 > b->cap) {
        b->cap = b->cap ? b->cap * 2 : 64;
        b->p = realloc(b->p, b->cap * sizeof(wc));
    }
    b->p[b->n++] = c;
    b->p[b->n] = 0;
}

static void buf_ascii(Buf *b, const char *s) { while (*s) buf_ch(b, (unsigned char)*s++); }
static void buf_wcs(Buf *b, const wc *s) { while (s && *s) buf_ch(b, *s++); }
static void buf_int(Buf *b, long v) { char tmp[32]; snprintf(tmp, sizeof tmp, "%ld", v); buf_ascii(b, tmp); }

static wc *buf_take(Buf *b)
{
    if (!b->p) buf_ch(b, 0), b->n = 0;
    return b->p;
}

static size_t wlen(const wc *s) { size_t n = 0; while (s && s[n]) n++; return n; }

static wc *wdup(const wc *s)
{
    size_t n = wlen(s);
    wc *d = malloc((n + 1) * sizeof(wc));
    if (n) memcpy(d, s, n * sizeof(wc));
    d[n] = 0;
    return d;
}

static wc *wdup_n(const wc *s, size_t n)
{
    wc *d = malloc((n + 1) * sizeof(wc));
    memcpy(d, s, n * sizeof(wc));
    d[n] = 0;
    return d;
}

static wc *wascii(const char *s) { Buf b = {0}; buf_ascii(&b, s); return buf_take(&b); }

static wc lower(wc c) { return (c >= 'A' && c <= 'Z') ? c + 32 : c; }

static bool wequal_nocase(const wc *a, const wc *b)
{
    a = a ? a : (const wc *)u""; b = b ? b : (const wc *)u"";
    while (*a && lower(*a) == lower(*b)) a++, b++;
    return lower(*a) == lower(*b);
}

static bool wequal_ascii_nocase(const wc *a, const char *s)
{
    while (*a && *s && lower(*a) == (wc)lower((unsigned char)*s)) a++, s++;
    return !*a && !*s;
}

/* Copies an ASCII view of s (other characters become '?'), trimmed, for number parsing. */
static void to_ascii(const wc *s, char *out, size_t size)
{
    size_t n = 0;
    while (s && *s == ' ') s++;
    for (; s && *s && n + 1 < size; s++) out[n++] = *s < 128 ? (char)*s : '?';
    while (n && out[n - 1] == ' ') n--;
    out[n] = 0;
}

static locale_t c_locale(void)
{
    static locale_t loc;
    if (!loc) loc = newlocale(LC_ALL_MASK, "C", (locale_t)0);
    return loc;
}

static bool parse_real(const wc *s, double *v)
{
    char a[128], *end;
    to_ascii(s, a, sizeof a);
    if (!*a) return false;
    *v = strtod_l(a, &end, c_locale());
    return *end == 0;
}

static bool parse_int(const wc *s, long *v)
{
    char a[128], *end;
    to_ascii(s, a, sizeof a);
    if (!*a) return false;
    *v = strtol(a, &end, 10);
    return *end == 0;
}

static bool parse_bool(const wc *s, long *v)
{
    char a[16];
    to_ascii(s, a, sizeof a);
    if (!strcasecmp(a, "true")) { *v = 1; return true; }
    if (!strcasecmp(a, "false")) { *v = 0; return true; }
    if (parse_int(s, v)) { *v = *v != 0; return true; }
    return false;
}

static wc *format_real(double v)
{
    char a[64];
    locale_t old = uselocale(c_locale());
    snprintf(a, sizeof a, "%.15g", v);
    if (strtod(a, NULL) != v) snprintf(a, sizeof a, "%.17g", v);
    uselocale(old);
    return wascii(a);
}

static wc *format_int(long v) { Buf b = {0}; buf_int(&b, v); return buf_take(&b); }

/* UTF-8 file contents to UTF-16 and back, for the file-based entry points. */
static wc *from_utf8(const unsigned char *s, size_t n)
{
    Buf b = {0};
    size_t i = 0;
    if (n >= 3 && s[0] == 0xEF && s[1] == 0xBB && s[2] == 0xBF) i = 3;
    while (i < n) {
        uint32_t c = s[i++];
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && i < n) c = (c << 6) | (s[i++] & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; buf_ch(&b, 0xD800 | (c >> 10)); c = 0xDC00 | (c & 0x3FF); }
        buf_ch(&b, (wc)c);
    }
    return buf_take(&b);
}

static char *to_utf8(const wc *s)
{
    size_t n = wlen(s), k = 0;
    char *out = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) out[k++] = (char)c;
        else if (c < 0x800) { out[k++] = 0xC0 | (c >> 6); out[k++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[k++] = 0xE0 | (c >> 12); out[k++] = 0x80 | ((c >> 6) & 0x3F); out[k++] = 0x80 | (c & 0x3F); }
        else { out[k++] = 0xF0 | (c >> 18); out[k++] = 0x80 | ((c >> 12) & 0x3F); out[k++] = 0x80 | ((c >> 6) & 0x3F); out[k++] = 0x80 | (c & 0x3F); }
    }
    out[k] = 0;
    return out;
}

static wc *read_file(const wc *fileName)
{
    char *path = to_utf8(fileName);
    FILE *f = fopen(path, "rb");
    free(path);
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *bytes = malloc(size > 0 ? size : 1);
    size_t n = fread(bytes, 1, size > 0 ? size : 0, f);
    fclose(f);
    wc *text = from_utf8(bytes, n);
    free(bytes);
    return text;
}

static bool write_file(const wc *fileName, const wc *text)
{
    char *path = to_utf8(fileName), *data = to_utf8(text);
    FILE *f = fopen(path, "wb");
    bool ok = f && fwrite(data, 1, strlen(data), f) == strlen(data);
    if (f) fclose(f);
    free(path);
    free(data);
    return ok;
}

/* ---------------------------------------------------------------- tables */

typedef struct { int type; bool readOnly; wc *title; } Column;

typedef struct {
    int rows, cols;
    Column *columns;
    wc **rowTitles;
    wc ***cells;      /* cells[row][col], each the cell's text in its column type's canonical form */
    wc *name;
    uint32_t flags;
    int type, skew;
    bool loaded;
    wc *out;          /* the last string built for the caller; freed by the next one */
} Table;

static Table **g_tables;
static uint32_t g_count;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;

static Table *get(uint32_t h)
{
    pthread_mutex_lock(&g_lock);
    Table *t = (h > 0 && h <= g_count) ? g_tables[h - 1] : NULL;
    pthread_mutex_unlock(&g_lock);
    return t;
}

static const wc *give(Table *t, wc *s) { free(t->out); t->out = s; return s; }

static wc *default_value(int type)
{
    return wascii((type == CTYPE_INT || type == CTYPE_REAL || type == CTYPE_BOOL || type == CTYPE_ANGLE) ? "0" : "");
}

/* The canonical text of value in a column of the given type, or NULL when it does not fit. */
static wc *convert(const wc *value, int type)
{
    long i;
    double d;
    switch (type) {
    case CTYPE_INT: return parse_int(value, &i) ? format_int(i) : parse_real(value, &d) ? format_int((long)d) : NULL;
    case CTYPE_BOOL: return parse_bool(value, &i) ? format_int(i) : NULL;
    case CTYPE_REAL:
    case CTYPE_ANGLE: return parse_real(value, &d) ? format_real(d) : NULL;
    default: return wdup(value);
    }
}

static bool valid_cell(Table *t, int row, int col) { return t && row >= 0 && row < t->rows && col >= 0 && col < t->cols; }

static bool set_cell(Table *t, int row, int col, const wc *value)
{
    if (!valid_cell(t, row, col)) return false;
    wc *v = convert(value ? value : (const wc *)u"", t->columns[col].type);
    if (!v) return false;
    free(t->cells[row][col]);
    t->cells[row][col] = v;
    return true;
}

static void insert_column(Table *t, int index, int type)
{
    t->columns = realloc(t->columns, (t->cols + 1) * sizeof(Column));
    memmove(&t->columns[index + 1], &t->columns[index], (t->cols - index) * sizeof(Column));
    t->columns[index] = (Column){ type, false, wascii("") };
    for (int r = 0; r < t->rows; r++) {
        t->cells[r] = realloc(t->cells[r], (t->cols + 1) * sizeof(wc *));
        memmove(&t->cells[r][index + 1], &t->cells[r][index], (t->cols - index) * sizeof(wc *));
        t->cells[r][index] = default_value(type);
    }
    t->cols++;
}

static void remove_column(Table *t, int index)
{
    free(t->columns[index].title);
    memmove(&t->columns[index], &t->columns[index + 1], (t->cols - index - 1) * sizeof(Column));
    for (int r = 0; r < t->rows; r++) {
        free(t->cells[r][index]);
        memmove(&t->cells[r][index], &t->cells[r][index + 1], (t->cols - index - 1) * sizeof(wc *));
    }
    t->cols--;
}

static void insert_row(Table *t, int index)
{
    t->rowTitles = realloc(t->rowTitles, (t->rows + 1) * sizeof(wc *));
    t->cells = realloc(t->cells, (t->rows + 1) * sizeof(wc **));
    memmove(&t->rowTitles[index + 1], &t->rowTitles[index], (t->rows - index) * sizeof(wc *));
    memmove(&t->cells[index + 1], &t->cells[index], (t->rows - index) * sizeof(wc **));
    t->rowTitles[index] = wascii("");
    t->cells[index] = malloc((t->cols + 1) * sizeof(wc *));
    for (int c = 0; c < t->cols; c++) t->cells[index][c] = default_value(t->columns[c].type);
    t->rows++;
}

static void remove_row(Table *t, int index)
{
    for (int c = 0; c < t->cols; c++) free(t->cells[index][c]);
    free(t->cells[index]);
    free(t->rowTitles[index]);
    memmove(&t->rowTitles[index], &t->rowTitles[index + 1], (t->rows - index - 1) * sizeof(wc *));
    memmove(&t->cells[index], &t->cells[index + 1], (t->rows - index - 1) * sizeof(wc **));
    t->rows--;
}

static void clear(Table *t)
{
    while (t->rows) remove_row(t, t->rows - 1);
    while (t->cols) remove_column(t, t->cols - 1);
    t->loaded = false;
}

static void set_size(Table *t, int rows, int cols)
{
    while (t->cols < cols) insert_column(t, t->cols, CTYPE_STRING);
    while (t->cols > cols && t->cols > 0) remove_column(t, t->cols - 1);
    while (t->rows < rows) insert_row(t, t->rows);
    while (t->rows > rows && t->rows > 0) remove_row(t, t->rows - 1);
}

static void replace(wc **slot, const wc *value) { free(*slot); *slot = wdup(value); }

EXPORT uint32_t ext_createTable(void)
{
    Table *t = calloc(1, sizeof(Table));
    t->name = wascii("");
    set_size(t, 1, 1); /* a new table holds one empty text cell */
    pthread_mutex_lock(&g_lock);
    g_tables = realloc(g_tables, (g_count + 1) * sizeof(Table *));
    g_tables[g_count++] = t;
    uint32_t h = g_count;
    pthread_mutex_unlock(&g_lock);
    return h;
}

EXPORT void ext_destroyTable(uint32_t h)
{
    Table *t = get(h);
    if (!t) return;
    pthread_mutex_lock(&g_lock);
    g_tables[h - 1] = NULL;
    pthread_mutex_unlock(&g_lock);
    clear(t);
    free(t->columns); free(t->rowTitles); free(t->cells); free(t->name); free(t->out); free(t);
}

EXPORT bool ext_addColumnAtIndex(uint32_t h, int index, int type)
{
    Table *t = get(h);
    if (!t || index < 0 || index > t->cols || type <= CTYPE_NOT_DEFINED || type >= CTYPE_COUNT) return false;
    insert_column(t, index, type);
    return true;
}

EXPORT void ext_removeColumnAtIndex(uint32_t h, int index)
{
    Table *t = get(h);
    if (t && index >= 0 && index < t->cols) remove_column(t, index);
}

EXPORT void ext_addRowAtIndex(uint32_t h, int index)
{
    Table *t = get(h);
    if (t && index >= 0 && index <= t->rows) insert_row(t, index);
}

EXPORT void ext_removeRowAtIndex(uint32_t h, int index)
{
    Table *t = get(h);
    if (t && index >= 0 && index < t->rows) remove_row(t, index);
}

EXPORT void ext_reorderColumns(uint32_t h, int oldIndex, int newIndex)
{
    Table *t = get(h);
    if (!t || oldIndex < 0 || oldIndex >= t->cols || newIndex < 0 || newIndex >= t->cols) return;
    int step = newIndex > oldIndex ? 1 : -1;
    for (int i = oldIndex; i != newIndex; i += step) {
        Column c = t->columns[i]; t->columns[i] = t->columns[i + step]; t->columns[i + step] = c;
        for (int r = 0; r < t->rows; r++) {
            wc *v = t->cells[r][i]; t->cells[r][i] = t->cells[r][i + step]; t->cells[r][i + step] = v;
        }
    }
}

EXPORT bool ext_columnReadOnly(uint32_t h, int index)
{
    Table *t = get(h);
    return t && index >= 0 && index < t->cols && t->columns[index].readOnly;
}

EXPORT void ext_setColumnReadOnly(uint32_t h, int index, bool readOnly)
{
    Table *t = get(h);
    if (t && index >= 0 && index < t->cols) t->columns[index].readOnly = readOnly;
}

EXPORT int ext_numberOfRows(uint32_t h) { Table *t = get(h); return t ? t->rows : -1; }
EXPORT int ext_numberOfColumns(uint32_t h) { Table *t = get(h); return t ? t->cols : -1; }

EXPORT void ext_setNumberOfRows(uint32_t h, int rows)
{
    Table *t = get(h);
    if (t && rows >= 0) set_size(t, rows, t->cols);
}

EXPORT void ext_setNumberOfColumns(uint32_t h, int cols)
{
    Table *t = get(h);
    if (t && cols >= 0) set_size(t, t->rows, cols);
}

EXPORT bool ext_isLoaded(uint32_t h) { Table *t = get(h); return t && t->loaded; }

EXPORT void ext_reset(uint32_t h) { Table *t = get(h); if (t) clear(t); }

EXPORT const wc *ext_cellStringValue(uint32_t h, int row, int col)
{
    Table *t = get(h);
    return valid_cell(t, row, col) ? t->cells[row][col] : NULL;
}

EXPORT int ext_cellIntValue(uint32_t h, int row, int col)
{
    Table *t = get(h);
    long v = 0;
    double d;
    if (valid_cell(t, row, col) && !parse_int(t->cells[row][col], &v) && parse_real(t->cells[row][col], &d)) v = (long)d;
    return (int)v;
}

EXPORT double ext_cellRealValue(uint32_t h, int row, int col)
{
    Table *t = get(h);
    double v = 0;
    if (valid_cell(t, row, col)) parse_real(t->cells[row][col], &v);
    return v;
}

EXPORT void ext_setColumnType(uint32_t h, int col, int type)
{
    Table *t = get(h);
    if (!t || col < 0 || col >= t->cols || type <= CTYPE_NOT_DEFINED || type >= CTYPE_COUNT) return;
    t->columns[col].type = type;
    /* Each value is converted to the new type; one that does not fit gets the type's default. */
    for (int r = 0; r < t->rows; r++) {
        wc *v = convert(t->cells[r][col], type);
        free(t->cells[r][col]);
        t->cells[r][col] = v ? v : default_value(type);
    }
}

EXPORT int ext_columnType(uint32_t h, int col)
{
    Table *t = get(h);
    return (t && col >= 0 && col < t->cols) ? t->columns[col].type : CTYPE_NOT_DEFINED;
}

EXPORT const wc *ext_columnTypeName(uint32_t h, int type)
{
    Table *t = get(h);
    if (!t) return NULL;
    return give(t, wascii(type >= 0 && type < CTYPE_COUNT ? type_names[type] : type_names[0]));
}

EXPORT bool ext_setStringCellValue(uint32_t h, int row, int col, const wc *value) { return set_cell(get(h), row, col, value); }

EXPORT bool ext_setIntCellValue(uint32_t h, int row, int col, int value)
{
    wc *v = format_int(value);
    bool ok = set_cell(get(h), row, col, v);
    free(v);
    return ok;
}

EXPORT bool ext_setRealCellValue(uint32_t h, int row, int col, double value)
{
    wc *v = format_real(value);
    bool ok = set_cell(get(h), row, col, v);
    free(v);
    return ok;
}

EXPORT const wc *ext_columnTitle(uint32_t h, int col)
{
    Table *t = get(h);
    return (t && col >= 0 && col < t->cols) ? t->columns[col].title : NULL;
}

EXPORT void ext_setColumnTitle(uint32_t h, int col, const wc *title)
{
    Table *t = get(h);
    if (t && col >= 0 && col < t->cols) replace(&t->columns[col].title, title);
}

EXPORT const wc *ext_rowTitle(uint32_t h, int row)
{
    Table *t = get(h);
    return (t && row >= 0 && row < t->rows) ? t->rowTitles[row] : NULL;
}

EXPORT void ext_setRowTitle(uint32_t h, int row, const wc *title)
{
    Table *t = get(h);
    if (t && row >= 0 && row < t->rows) replace(&t->rowTitles[row], title);
}

/* Names match regardless of letter case, as the editor's uniqueness checks compare them. */
EXPORT int ext_findRowNumberByName(uint32_t h, const wc *title)
{
    Table *t = get(h);
    for (int r = 0; t && r < t->rows; r++)
        if (wequal_nocase(t->rowTitles[r], title)) return r;
    return -1;
}

EXPORT int ext_findColumnNumberByName(uint32_t h, const wc *title)
{
    Table *t = get(h);
    for (int c = 0; t && c < t->cols; c++)
        if (wequal_nocase(t->columns[c].title, title)) return c;
    return -1;
}

EXPORT void ext_setTableName(uint32_t h, const wc *name) { Table *t = get(h); if (t) replace(&t->name, name); }
EXPORT const wc *ext_tableName(uint32_t h) { Table *t = get(h); return t ? t->name : NULL; }
EXPORT uint32_t ext_flags(uint32_t h) { Table *t = get(h); return t ? t->flags : 0; }
EXPORT void ext_setFlags(uint32_t h, uint32_t flags) { Table *t = get(h); if (t) t->flags = flags; }
EXPORT int ext_tableType(uint32_t h) { Table *t = get(h); return t ? t->type : 0; }
EXPORT void ext_setTableType(uint32_t h, int type) { Table *t = get(h); if (t) t->type = type; }
EXPORT int ext_tableSkew(uint32_t h) { Table *t = get(h); return t ? t->skew : 0; }
EXPORT void ext_setTableSkew(uint32_t h, int skew) { Table *t = get(h); if (t) t->skew = skew; }

EXPORT const wc *ext_columnDefaultValue(uint32_t h, int col)
{
    Table *t = get(h);
    if (!t || col < 0 || col >= t->cols) return NULL;
    return give(t, default_value(t->columns[col].type));
}

/* ---------------------------------------------------------------- XML and JSON */

static void xml_escaped(Buf *b, const wc *s)
{
    for (; s && *s; s++) {
        switch (*s) {
        case '&': buf_ascii(b, "&amp;"); break;
        case '<': buf_ascii(b, "&lt;"); break;
        case '>': buf_ascii(b, "&gt;"); break;
        case '"': buf_ascii(b, "&quot;"); break;
        case '\n': buf_ascii(b, "&#10;"); break;
        case '\r': buf_ascii(b, "&#13;"); break;
        default: buf_ch(b, *s);
        }
    }
}

static void xml_attr(Buf *b, const char *name, const wc *value)
{
    buf_ascii(b, " "); buf_ascii(b, name); buf_ascii(b, "=\""); xml_escaped(b, value); buf_ascii(b, "\"");
}

static void xml_attr_int(Buf *b, const char *name, long value)
{
    wc *v = format_int(value);
    xml_attr(b, name, v);
    free(v);
}

/* <table><rows><row id name><cell/>...</row></rows><columns><column name type readOnly/></columns></table> */
EXPORT const wc *ext_getFileStream(uint32_t h)
{
    Table *t = get(h);
    if (!t) return NULL;
    Buf b = {0};
    buf_ascii(&b, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<table");
    xml_attr(&b, "version", (const wc *)u"1");
    xml_attr(&b, "name", t->name);
    xml_attr_int(&b, "numRows", t->rows);
    xml_attr_int(&b, "numCols", t->cols);
    xml_attr_int(&b, "flags", t->flags);
    xml_attr_int(&b, "type", t->type);
    xml_attr_int(&b, "skew", t->skew);
    buf_ascii(&b, ">\n  <rows>\n");
    for (int r = 0; r < t->rows; r++) {
        buf_ascii(&b, "    <row");
        xml_attr_int(&b, "id", r);
        xml_attr(&b, "name", t->rowTitles[r]);
        buf_ascii(&b, ">");
        for (int c = 0; c < t->cols; c++) {
            buf_ascii(&b, "<cell>"); xml_escaped(&b, t->cells[r][c]); buf_ascii(&b, "</cell>");
        }
        buf_ascii(&b, "</row>\n");
    }
    buf_ascii(&b, "  </rows>\n  <columns>\n");
    for (int c = 0; c < t->cols; c++) {
        buf_ascii(&b, "    <column");
        xml_attr(&b, "name", t->columns[c].title);
        xml_attr_int(&b, "type", t->columns[c].type);
        xml_attr_int(&b, "readOnly", t->columns[c].readOnly);
        buf_ascii(&b, "/>\n");
    }
    buf_ascii(&b, "  </columns>\n</table>\n");
    return give(t, buf_take(&b));
}

static void json_string(Buf *b, const wc *s)
{
    buf_ch(b, '"');
    for (; s && *s; s++) {
        if (*s == '"' || *s == '\\') buf_ch(b, '\\'), buf_ch(b, *s);
        else if (*s < 0x20) { char tmp[8]; snprintf(tmp, sizeof tmp, "\\u%04x", *s); buf_ascii(b, tmp); }
        else buf_ch(b, *s);
    }
    buf_ch(b, '"');
}

EXPORT const wc *ext_getFileStreamJSON(uint32_t h)
{
    Table *t = get(h);
    if (!t) return NULL;
    Buf b = {0};
    buf_ascii(&b, "{\"name\":"); json_string(&b, t->name);
    buf_ascii(&b, ",\"flags\":"); buf_int(&b, t->flags);
    buf_ascii(&b, ",\"type\":"); buf_int(&b, t->type);
    buf_ascii(&b, ",\"skew\":"); buf_int(&b, t->skew);
    buf_ascii(&b, ",\"columns\":[");
    for (int c = 0; c < t->cols; c++) {
        buf_ascii(&b, c ? ",{\"name\":" : "{\"name\":"); json_string(&b, t->columns[c].title);
        buf_ascii(&b, ",\"type\":"); buf_int(&b, t->columns[c].type);
        buf_ascii(&b, t->columns[c].readOnly ? ",\"readOnly\":true}" : ",\"readOnly\":false}");
    }
    buf_ascii(&b, "],\"rows\":[");
    for (int r = 0; r < t->rows; r++) {
        buf_ascii(&b, r ? ",{\"name\":" : "{\"name\":"); json_string(&b, t->rowTitles[r]);
        buf_ascii(&b, ",\"cells\":[");
        for (int c = 0; c < t->cols; c++) {
            if (c) buf_ch(&b, ',');
            json_string(&b, t->cells[r][c]);
        }
        buf_ascii(&b, "]}");
    }
    buf_ascii(&b, "]}");
    return give(t, buf_take(&b));
}

/* Reads the text up to the next '<', or a quoted attribute value, decoding the entities. */
static wc *xml_text(const wc **pp, wc end)
{
    Buf b = {0};
    const wc *p = *pp;
    while (*p && *p != end) {
        if (*p == '&') {
            const wc *semi = p;
            while (*semi && *semi != ';' && semi - p < 12) semi++;
            char e[16];
            to_ascii(p + 1, e, (size_t)(semi - p) < sizeof e ? (size_t)(semi - p) : sizeof e);
            if (*semi == ';') {
                if (!strcmp(e, "amp")) buf_ch(&b, '&');
                else if (!strcmp(e, "lt")) buf_ch(&b, '<');
                else if (!strcmp(e, "gt")) buf_ch(&b, '>');
                else if (!strcmp(e, "quot")) buf_ch(&b, '"');
                else if (!strcmp(e, "apos")) buf_ch(&b, '\'');
                else if (e[0] == '#') buf_ch(&b, (wc)strtol(e + 1 + (e[1] == 'x'), NULL, e[1] == 'x' ? 16 : 10));
                p = semi + 1;
                continue;
            }
        }
        buf_ch(&b, *p++);
    }
    *pp = p;
    return buf_take(&b);
}

typedef struct { wc *name, *value; } Attr;
typedef struct { wc *name; Attr attrs[16]; int count; bool closing, empty; } Tag;

static bool is_space(wc c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n'; }
static bool is_name(wc c) { return c && !is_space(c) && c != '=' && c != '>' && c != '/' && c != '<'; }

static void tag_free(Tag *g)
{
    free(g->name);
    for (int i = 0; i < g->count; i++) free(g->attrs[i].name), free(g->attrs[i].value);
    memset(g, 0, sizeof *g);
}

static const wc *attr(Tag *g, const char *name)
{
    for (int i = 0; i < g->count; i++)
        if (wequal_ascii_nocase(g->attrs[i].name, name)) return g->attrs[i].value;
    return NULL;
}

static long attr_int(Tag *g, const char *name, long fallback)
{
    long v;
    const wc *s = attr(g, name);
    return (s && parse_int(s, &v)) ? v : fallback;
}

/* Reads the next element tag at or after *pp (skipping text, declarations and comments). */
static bool next_tag(const wc **pp, Tag *g)
{
    const wc *p = *pp;
    for (;;) {
        while (*p && *p != '<') p++;
        if (!*p) return false;
        if (p[1] == '?' || p[1] == '!') {
            bool comment = p[1] == '!' && p[2] == '-' && p[3] == '-';
            p += 2;
            while (*p && !(comment ? (p[0] == '-' && p[1] == '-' && p[2] == '>') : *p == '>')) p++;
            continue;
        }
        break;
    }
    p++;
    memset(g, 0, sizeof *g);
    if (*p == '/') g->closing = true, p++;
    const wc *s = p;
    while (is_name(*p)) p++;
    g->name = wdup_n(s, p - s);
    for (;;) {
        while (is_space(*p)) p++;
        if (!*p || *p == '>') break;
        if (*p == '/') { g->empty = true; p++; continue; }
        s = p;
        while (is_name(*p)) p++;
        wc *an = wdup_n(s, p - s);
        while (is_space(*p)) p++;
        wc *av = NULL;
        if (*p == '=') {
            p++;
            while (is_space(*p)) p++;
            wc q = *p;
            if (q == '"' || q == '\'') { p++; av = xml_text(&p, q); if (*p) p++; }
        }
        if (g->count < 16) g->attrs[g->count++] = (Attr){ an, av ? av : wascii("") };
        else free(an), free(av);
        if (s == p) p++;
    }
    if (*p) p++;
    *pp = p;
    return true;
}

static bool tag_is(Tag *g, const char *name) { return wequal_ascii_nocase(g->name, name); }

EXPORT bool ext_loadTableWithBuffer(uint32_t h, const wc *buffer)
{
    Table *t = get(h);
    if (!t || !buffer) return false;
    Tag g;
    const wc *p = buffer;
    bool found = false;
    long numRows = 0, numCols = 0;
    clear(t);
    /* First pass: the table and its columns; the rows come before the columns in the file. */
    while (next_tag(&p, &g)) {
        if (!g.closing && tag_is(&g, "table")) {
            found = true;
            replace(&t->name, attr(&g, "name") ? attr(&g, "name") : (const wc *)u"");
            numRows = attr_int(&g, "numRows", 0);
            numCols = attr_int(&g, "numCols", 0);
            t->flags = (uint32_t)attr_int(&g, "flags", t->flags);
            t->type = (int)attr_int(&g, "type", t->type);
            t->skew = (int)attr_int(&g, "skew", t->skew);
        } else if (!g.closing && tag_is(&g, "column")) {
            long type = attr_int(&g, "type", CTYPE_STRING);
            insert_column(t, t->cols, (type > CTYPE_NOT_DEFINED && type < CTYPE_COUNT) ? (int)type : CTYPE_STRING);
            replace(&t->columns[t->cols - 1].title, attr(&g, "name") ? attr(&g, "name") : (const wc *)u"");
            t->columns[t->cols - 1].readOnly = attr_int(&g, "readOnly", 0) != 0;
        }
        tag_free(&g);
    }
    if (!found) return false;
    /* Second pass: the rows and their cells. */
    p = buffer;
    int row = -1, col = 0;
    while (next_tag(&p, &g)) {
        if (tag_is(&g, "row")) {
            if (!g.closing) {
                insert_row(t, t->rows);
                replace(&t->rowTitles[t->rows - 1], attr(&g, "name") ? attr(&g, "name") : (const wc *)u"");
                row = g.empty ? -1 : t->rows - 1;
                col = 0;
            } else {
                row = -1;
            }
        } else if (tag_is(&g, "cell") && !g.closing && row >= 0) {
            wc *value = g.empty ? wascii("") : xml_text(&p, '<');
            set_cell(t, row, col++, value);
            free(value);
        }
        tag_free(&g);
    }
    set_size(t, t->rows > numRows ? t->rows : (int)numRows, t->cols > numCols ? t->cols : (int)numCols);
    t->loaded = true;
    return true;
}

EXPORT bool ext_loadTable(uint32_t h, const wc *fileName, bool androidAsset)
{
    (void)androidAsset;
    wc *text = read_file(fileName);
    bool ok = text && ext_loadTableWithBuffer(h, text);
    free(text);
    return ok;
}

EXPORT bool ext_saveTable(uint32_t h, const wc *fileName, int bJSON)
{
    const wc *text = bJSON ? ext_getFileStreamJSON(h) : ext_getFileStream(h);
    return text && write_file(fileName, text);
}

/* ---------------------------------------------------------------- CSV */

static void csv_field(Buf *b, const wc *s)
{
    bool quote = false;
    for (const wc *q = s; q && *q; q++)
        if (*q == ',' || *q == '"' || *q == '\n' || *q == '\r') quote = true;
    if (!quote) { buf_wcs(b, s); return; }
    buf_ch(b, '"');
    for (; *s; s++) {
        if (*s == '"') buf_ch(b, '"');
        buf_ch(b, *s);
    }
    buf_ch(b, '"');
}

/* Lines: the column titles, then the column type names, then one line a row; each line starts
 * with the row title when row labels are written (an empty field on the first two). */
EXPORT const wc *ext_createCSV(uint32_t h, int exportColumnTypes, int exportColumnLabels, int exportRowLabels)
{
    Table *t = get(h);
    if (!t) return NULL;
    Buf b = {0};
    for (int line = exportColumnLabels ? -2 : exportColumnTypes ? -1 : 0; line < t->rows; line++) {
        if (line == -1 && !exportColumnTypes) continue;
        if (exportRowLabels) {
            csv_field(&b, line >= 0 ? t->rowTitles[line] : (const wc *)u"");
            if (t->cols) buf_ch(&b, ',');
        }
        for (int c = 0; c < t->cols; c++) {
            if (c) buf_ch(&b, ',');
            csv_field(&b, line == -2 ? t->columns[c].title
                        : line == -1 ? (const wc *)u"" : t->cells[line][c]);
            if (line == -1) buf_ascii(&b, type_names[t->columns[c].type]);
        }
        buf_ascii(&b, "\r\n");
    }
    return give(t, buf_take(&b));
}

typedef struct { wc **fields; int count; } Record;

static Record *csv_parse(const wc *s, int *count)
{
    Record *recs = NULL;
    *count = 0;
    while (*s) {
        Record r = { NULL, 0 };
        for (;;) {
            Buf f = {0};
            if (*s == '"') {
                for (s++; *s; s++) {
                    if (*s == '"') {
                        if (s[1] != '"') { s++; break; }
                        s++;
                    }
                    buf_ch(&f, *s);
                }
            }
            while (*s && *s != ',' && *s != '\r' && *s != '\n') buf_ch(&f, *s++);
            r.fields = realloc(r.fields, (r.count + 1) * sizeof(wc *));
            r.fields[r.count++] = buf_take(&f);
            if (*s != ',') break;
            s++;
        }
        if (*s == '\r') s++;
        if (*s == '\n') s++;
        recs = realloc(recs, (*count + 1) * sizeof(Record));
        recs[(*count)++] = r;
    }
    return recs;
}

EXPORT void ext_importCSV(uint32_t h, const wc *csv, int columnTypes, int columnTypesInData, int importColumnLabels, int importRowLabels)
{
    Table *t = get(h);
    if (!t || !csv) return;
    int count, first = 0, skip = importRowLabels ? 1 : 0, cols = 0;
    Record *recs = csv_parse(csv, &count);
    Record *titles = (importColumnLabels && first < count) ? &recs[first++] : NULL;
    Record *types = (columnTypesInData && first < count) ? &recs[first++] : NULL;
    for (int i = 0; i < count; i++)
        if (recs[i].count - skip > cols) cols = recs[i].count - skip;
    clear(t);
    for (int c = 0; c < cols; c++) {
        int type = (columnTypes > CTYPE_NOT_DEFINED && columnTypes < CTYPE_COUNT) ? columnTypes : CTYPE_STRING;
        for (int k = 1; types && k < CTYPE_COUNT; k++)
            if (c + skip < types->count && wequal_ascii_nocase(types->fields[c + skip], type_names[k])) type = k;
        insert_column(t, c, type);
        if (titles && c + skip < titles->count) replace(&t->columns[c].title, titles->fields[c + skip]);
    }
    for (int i = first; i < count; i++) {
        insert_row(t, t->rows);
        if (skip && recs[i].count) replace(&t->rowTitles[t->rows - 1], recs[i].fields[0]);
        for (int c = skip; c < recs[i].count; c++) set_cell(t, t->rows - 1, c - skip, recs[i].fields[c]);
    }
    for (int i = 0; i < count; i++) {
        for (int k = 0; k < recs[i].count; k++) free(recs[i].fields[k]);
        free(recs[i].fields);
    }
    free(recs);
    t->loaded = true;
}

EXPORT bool ext_loadCSV(uint32_t h, const wc *fileName)
{
    wc *text = read_file(fileName);
    bool ok = text && get(h);
    if (ok) ext_importCSV(h, text, CTYPE_NOT_DEFINED, true, true, true);
    free(text);
    return ok;
}

EXPORT void ext_exportCSV(uint32_t h, const wc *fileName)
{
    const wc *text = ext_createCSV(h, true, true, true);
    if (text) write_file(fileName, text);
}

/* ---------------------------------------------------------------- engine (ANSI strings) */

typedef struct { char *savePath; } State;

EXPORT void *NewState(void) { return calloc(1, sizeof(State)); }

EXPORT void InitEngine(void *state, const char *saveFilePath, bool shouldUseGlEs2, const char *networkPublicKey, const char *networkPrivateKey, const char *networkGameKey)
{
    (void)shouldUseGlEs2; (void)networkPublicKey; (void)networkPrivateKey; (void)networkGameKey;
    State *s = state;
    if (!s) return;
    free(s->savePath);
    s->savePath = saveFilePath ? strdup(saveFilePath) : NULL;
}

EXPORT void DestroyState(void *state) { if (state) free(((State *)state)->savePath), free(state); }

/* No scenes are played here, so a project is neither loaded nor written. */
EXPORT void LoadProject(void *state, const char *projectPath) { (void)state; (void)projectPath; }
EXPORT void UnloadProject(void) {}
EXPORT void SaveSparseProject(void *state, const char *sparsePath) { (void)state; (void)sparsePath; }

EXPORT bool ZipFile(const char *sourcePath, const char *zipFile) { (void)sourcePath; (void)zipFile; return false; }

EXPORT const char *GetViewerVersion(void) { return "1.0.0"; }

EXPORT int OpenGLSupported(void) { return 0; }

EXPORT void StartADBListener(const char *adbPath) { (void)adbPath; }
EXPORT void StopADBListener(void) {}
EXPORT void GetADBDevices(void **devices) { if (devices) *devices = NULL; }
EXPORT bool StartADBForwarding(const char *device) { (void)device; return true; }
EXPORT bool SendProjectToADBViewer(const char *projectFileName, const char *device) { (void)projectFileName; (void)device; return false; }
EXPORT const char *GetAdbProjectFile(void) { return NULL; }

EXPORT void *SetAudioHwnd(void *hwnd) { (void)hwnd; return NULL; }
EXPORT void *HandleAudioEvent(void *hwnd) { (void)hwnd; return NULL; }
EXPORT int PlayMusicFile(const char *fileName) { (void)fileName; return 0; }
EXPORT void StopMusicFile(void) {}

EXPORT void SaveCrashReport(const char *reportFilename) { (void)reportFilename; }
