/*
 * Stand-in for Task.dll, the native scanner and imaging engine that
 * TELSALIA.Logic.TaskWrapper.PInvoke.NativeMethods calls. Built with gcc into libTask.so,
 * which Mono loads for [DllImport("Task.dll")].
 *
 * It exports every function NativeMethods declares, with the same signatures (strings are
 * UTF-16, bools one byte, a ref object is a VARIANT), and answers from what it was given:
 * - OpenLibrary appends to Task.log in the log directory and fails when it cannot; CloseLibrary
 *   appends to it too and drops all state.
 * - A property store keeps what SetPropertyValue wrote (empty, integer, real, bool and BSTR
 *   values); the first value written is the default, the interval spans the numbers written
 *   and the enumeration lists them. Arrays go out as SAFEARRAYs, which Mono turns into null
 *   without freeing them.
 * - A transfer loads an image of the requested size into memory, into an open page of the
 *   document it writes, or into the printer queue. ClosePage, CloseDocument, SaveMemory and
 *   LoadMemory write and read small text records instead of image files.
 * - Detect calls give neutral values for a blank image; GetIccDescription reads the
 *   description tag of a real ICC profile.
 * No scanner, printer or image processing is simulated beyond that.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar;
typedef uint8_t bool8;

/* Result codes: category in bits 30-31, module in bits 16-29, value in bits 0-15. */
#define CODE(module, value) ((2u << 30) | ((uint32_t)(module) << 16) | (value))
#define E_NOT_OPEN      CODE(20, 1)
#define E_LOG           CODE(60, 1)
#define E_PARAMETER     CODE(60, 2)
#define E_MEMORY_EMPTY  CODE(60, 3)
#define E_FILE          CODE(60, 4)
#define E_NO_PAGE       CODE(60, 5)
#define E_NO_DOCUMENT   CODE(60, 6)
#define E_PAGE_OPEN     CODE(60, 7)
#define E_PROPERTY      CODE(30, 1)
#define E_VALUE_TYPE    CODE(30, 2)
#define E_NO_INTERVAL   CODE(30, 3)
#define E_NO_PRINTER    CODE(70, 1)
#define E_NO_JOB        CODE(70, 2)
#define E_VIEWER        CODE(80, 1)

static const struct { uint32_t code; const char *english, *german; } texts[] = {
    { 0, "OK", "OK" },
    { E_NOT_OPEN, "The engine is not open.", "Die Engine ist nicht offen." },
    { E_LOG, "The log file cannot be written.", "Die Protokolldatei kann nicht geschrieben werden." },
    { E_PARAMETER, "Invalid parameter.", "Ung\xc3\xbcltiger Parameter." },
    { E_MEMORY_EMPTY, "The memory holds no image.", "Der Speicher enth\xc3\xa4lt kein Bild." },
    { E_FILE, "The file cannot be read or written.", "Die Datei kann nicht gelesen oder geschrieben werden." },
    { E_NO_PAGE, "No page is open.", "Keine Seite ist offen." },
    { E_NO_DOCUMENT, "No document is open.", "Kein Dokument ist offen." },
    { E_PAGE_OPEN, "A page is already open.", "Eine Seite ist bereits offen." },
    { E_PROPERTY, "Unknown property.", "Unbekannte Eigenschaft." },
    { E_VALUE_TYPE, "Unsupported value type.", "Nicht unterst\xc3\xbctzter Werttyp." },
    { E_NO_INTERVAL, "The property has no interval.", "Die Eigenschaft hat kein Intervall." },
    { E_NO_PRINTER, "Unknown printer.", "Unbekannter Drucker." },
    { E_NO_JOB, "Unknown print job.", "Unbekannter Druckauftrag." },
    { E_VIEWER, "Unknown viewer chain.", "Unbekannte Anzeigekette." },
};

/* ---- strings ---- */

static size_t wlen(const wchar *s) { size_t n = 0; while (s && s[n]) n++; return n; }

/* Copies UTF-8 text into a UTF-16 buffer of size characters, always terminated. */
static void to_wide(wchar *dst, size_t size, const char *src)
{
    size_t n = 0;
    const unsigned char *s = (const unsigned char *)src;
    if (size == 0) return;
    while (*s && n + 1 < size) {
        uint32_t c = *s++;
        if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (s[0] & 0x3F); s += 1; }
        dst[n++] = (wchar)c;
    }
    dst[n] = 0;
}

/* A malloc'd UTF-8 copy of UTF-16 text (for file names and the log). */
static char *to_utf8(const wchar *s)
{
    size_t n = wlen(s), i, o = 0;
    char *r = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c < 0x80) r[o++] = (char)c;
        else if (c < 0x800) { r[o++] = (char)(0xC0 | (c >> 6)); r[o++] = (char)(0x80 | (c & 0x3F)); }
        else { r[o++] = (char)(0xE0 | (c >> 12)); r[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); r[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    r[o] = 0;
    return r;
}

static void copy_wide(wchar *dst, size_t size, const wchar *src)
{
    size_t n = wlen(src);
    if (size == 0) return;
    if (n >= size) n = size - 1;
    if (n) memcpy(dst, src, n * sizeof(wchar));
    dst[n] = 0;
}

static int wide_equal(const wchar *a, const wchar *b)
{
    size_t n = wlen(a);
    return n == wlen(b) && (n == 0 || memcmp(a, b, n * sizeof(wchar)) == 0);
}

/* BSTRs as Mono allocates and frees them off Windows: a 4-byte byte count before the text. */
static wchar *bstr_alloc(const wchar *s, size_t n)
{
    uint32_t *m = malloc(4 + n * sizeof(wchar) + sizeof(wchar));
    wchar *b = (wchar *)(m + 1);
    *m = (uint32_t)(n * sizeof(wchar));
    if (n) memcpy(b, s, n * sizeof(wchar));
    b[n] = 0;
    return b;
}

static size_t bstr_len(const wchar *b) { return b ? ((const uint32_t *)b)[-1] / sizeof(wchar) : 0; }

static void bstr_free(wchar *b) { if (b) free(((uint32_t *)b) - 1); }

/* ---- VARIANT ---- */

enum { VT_EMPTY = 0, VT_NULL = 1, VT_I2 = 2, VT_I4 = 3, VT_R4 = 4, VT_R8 = 5, VT_BSTR = 8,
       VT_BOOL = 11, VT_VARIANT = 12, VT_I1 = 16, VT_UI1 = 17, VT_UI2 = 18, VT_UI4 = 19, VT_I8 = 20, VT_UI8 = 21,
       VT_INT = 22, VT_UINT = 23, VT_ARRAY = 0x2000 };

typedef struct {
    uint16_t vt, reserved1, reserved2, reserved3;
    union { int8_t i1; uint8_t ui1; int16_t i2; uint16_t ui2; int32_t i4; uint32_t ui4; int64_t i8;
            uint64_t ui8; float r4; double r8; int16_t boolean; wchar *bstr; void *parray; } u;
    void *record;
} VARIANT;

typedef struct { uint32_t elements; int32_t lower; } SAFEARRAYBOUND;
typedef struct {
    uint16_t dims, features;
    uint32_t elementSize, locks;
    void *data;
    SAFEARRAYBOUND bounds[1];
} SAFEARRAY;

static int is_number(uint16_t vt)
{
    return vt == VT_I2 || vt == VT_I4 || vt == VT_R4 || vt == VT_R8 || vt == VT_I1 || vt == VT_UI1 ||
           vt == VT_UI2 || vt == VT_UI4 || vt == VT_I8 || vt == VT_UI8 || vt == VT_INT || vt == VT_UINT;
}

static int is_supported(uint16_t vt) { return is_number(vt) || vt == VT_BSTR || vt == VT_BOOL; }

static double as_double(const VARIANT *v)
{
    switch (v->vt) {
    case VT_I1: return v->u.i1;
    case VT_UI1: return v->u.ui1;
    case VT_I2: return v->u.i2;
    case VT_UI2: return v->u.ui2;
    case VT_I4: case VT_INT: return v->u.i4;
    case VT_UI4: case VT_UINT: return v->u.ui4;
    case VT_I8: return (double)v->u.i8;
    case VT_UI8: return (double)v->u.ui8;
    case VT_R4: return v->u.r4;
    default: return v->u.r8;
    }
}

/* The value 1 (0 for reals: continuous) in the integer type of v. */
static void unit_of(VARIANT *dst, const VARIANT *v)
{
    memset(dst, 0, sizeof *dst);
    dst->vt = v->vt;
    switch (v->vt) {
    case VT_I1: dst->u.i1 = 1; break;
    case VT_UI1: dst->u.ui1 = 1; break;
    case VT_I2: dst->u.i2 = 1; break;
    case VT_UI2: dst->u.ui2 = 1; break;
    case VT_I4: case VT_INT: dst->u.i4 = 1; break;
    case VT_UI4: case VT_UINT: dst->u.ui4 = 1; break;
    case VT_I8: dst->u.i8 = 1; break;
    case VT_UI8: dst->u.ui8 = 1; break;
    }
}

static void variant_clear(VARIANT *v)
{
    if (v->vt == VT_BSTR) bstr_free(v->u.bstr);
    memset(v, 0, sizeof *v);
}

/* Replaces dst (an in/out VARIANT, so its old BSTR is ours to free) with a deep copy of src. */
static void variant_copy(VARIANT *dst, const VARIANT *src)
{
    variant_clear(dst);
    *dst = *src;
    if (src->vt == VT_BSTR) dst->u.bstr = bstr_alloc(src->u.bstr, bstr_len(src->u.bstr));
}

static int variant_equal(const VARIANT *a, const VARIANT *b)
{
    if (a->vt != b->vt) return 0;
    if (a->vt == VT_BSTR)
        return bstr_len(a->u.bstr) == bstr_len(b->u.bstr) &&
               memcmp(a->u.bstr, b->u.bstr, bstr_len(a->u.bstr) * sizeof(wchar)) == 0;
    return memcmp(&a->u, &b->u, sizeof a->u) == 0;
}

/* A one-dimensional SAFEARRAY of VARIANTs or BSTRs, handed over to the caller. */
static void put_array(VARIANT *dst, uint16_t vt, const VARIANT *items, int count)
{
    SAFEARRAY *sa = calloc(1, sizeof *sa);
    int i;
    sa->dims = 1;
    sa->elementSize = vt == VT_BSTR ? sizeof(wchar *) : sizeof(VARIANT);
    sa->bounds[0].elements = (uint32_t)count;
    sa->data = calloc(count ? count : 1, sa->elementSize);
    for (i = 0; i < count; i++) {
        if (vt == VT_BSTR) ((wchar **)sa->data)[i] = bstr_alloc(items[i].u.bstr, bstr_len(items[i].u.bstr));
        else variant_copy(&((VARIANT *)sa->data)[i], &items[i]);
    }
    variant_clear(dst);
    dst->vt = VT_ARRAY | vt;
    dst->u.parray = sa;
}

/* ---- property store ---- */

#define MAX_VALUES 32

typedef struct Property {
    wchar *name;
    VARIANT value, first, minimum, maximum;
    VARIANT values[MAX_VALUES];
    int valueCount;
    struct Property *next;
} Property;

static Property *properties;

static Property *find_property(const wchar *name)
{
    Property *p;
    for (p = properties; p; p = p->next)
        if (wide_equal(p->name, name)) return p;
    return NULL;
}

static void free_properties(void)
{
    while (properties) {
        Property *p = properties;
        int i;
        properties = p->next;
        variant_clear(&p->value); variant_clear(&p->first);
        variant_clear(&p->minimum); variant_clear(&p->maximum);
        for (i = 0; i < p->valueCount; i++) variant_clear(&p->values[i]);
        free(p->name);
        free(p);
    }
}

/* ---- engine state ---- */

#define MAX_PAGES 16
#define MAX_PRINTERS 32

typedef struct { int32_t colorDepth, resolution, width, length; } FilePageInfo;
typedef struct { int32_t format, pageCount; FilePageInfo pages[MAX_PAGES]; } FileDocumentInfo;

typedef struct { wchar ipAddress[64], name[256]; } NetworkPrinterItem;
typedef struct { int32_t count; NetworkPrinterItem items[MAX_PRINTERS]; } NetworkPrinterList;
typedef struct { wchar jobId[64], documentName[256]; } PrinterQueueItem;
typedef struct { int32_t count; PrinterQueueItem items[MAX_PRINTERS]; } PrinterQueueList;

typedef struct { bool8 trusted; float heightInch; } LaserHeight;
typedef struct { LaserHeight lasers[5]; } LaserMetaData;

typedef struct { bool8 hasResult; int32_t left, right, top, bottom, dpiX, dpiY; } FilterSizeDetectResult;
typedef struct { uint8_t blue, green, red, reserved; } RGBQUAD;
typedef struct { void *window; int32_t width, length; void *handle; } ViewerChainOptions;
typedef struct { wchar name[64], localizedName[256]; int32_t valueType; bool8 readOnly; } PropertyInfo;
typedef struct { uint32_t result; wchar errorText[1024]; } ImageTransferResult;
typedef struct { wchar *cachePath; } MemoryWriterOptions;

/* TransferOptions, field for field as in TELSALIA.Logic.TaskWrapper.TaskEngine. */
typedef struct { int32_t left, right, top, bottom; } FilterCropOptions;
typedef struct {
    int32_t transferType;
    struct {
        int32_t source;
        struct { int32_t width, length, xOffset, yOffset, xDpi, yDpi; wchar *pathEnableDebugInfo; int32_t tableMoveWhileScanning; } scannerOptions;
        struct { int32_t lightCycle, exposuresPerLine, speedLimit; bool8 ale, scanAs16Bit, antiAliasing; } superScannerOptions;
        struct { struct { wchar *inputPath, *outputIccPath; } pathOptions; } fileOptions;
        struct { float cropX, cropY, cropWidth, cropLength, alignmentAngle; } memoryOptions;
    } sourceOptions;
    struct {
        int32_t target;
        wchar *outputPath;
        int32_t format;
        bool8 overwrite, saveAs16Bit;
        int32_t compression, bwCompression, quality, jpeg2000Mode, jpeg2000Ratio, jpeg2000Size;
        wchar *metaSoftware, *metaMake, *metaModel, *metaDescription;
    } targetOptions;
    struct {
        struct { int32_t version; struct { FilterCropOptions cropOptions; struct { int32_t edgeFlags; } detectOptions; } sizeDetect5Options; } sizeDetectOptions;
        FilterCropOptions cropOptions;
        struct { int32_t degrees; bool8 mirror; float alignmentAngle; } rotateFlipOptions;
        struct { bool8 enabled; float width, length; } scaleOptions;
        struct { int32_t blend, method; } combineLightCyclesOptions;
        struct { float red, green, blue; int32_t brightness, contrast, blackPoint, whitePoint; float gamma; bool8 negative, modifiedGamma; } lutOptions;
        struct { int32_t saturation; } cscOptions;
        struct { bool8 snapToGray; int32_t whiteAdd, blackAdd; } clcOptions;
        struct { wchar *sourcePath, *targetPath; int32_t intent; } iccOptions;
        struct { float radius; int32_t amount, threshold; } sharpenOptions;
        struct { int32_t radius, amount; } smoothenOptions;
        struct { int32_t colorDepth, bwMethod, paletteSize; struct { int32_t level2006, level2012; } bwAdaptiveOptions; uint8_t threshold; RGBQUAD palette[256]; } colorDepthOptions;
        struct { int32_t size; } despeckleOptions;
        struct { int32_t size; } holefillOptions;
    } filterOptions;
    MemoryWriterOptions memoryWriterOptions, scaledMemoryWriterOptions;
} TransferOptions;

enum { SOURCE_SCANNER = 0, SOURCE_FILE = 1, SOURCE_MEMORY = 2 };
enum { TARGET_FILE = 0, TARGET_MEMORY = 1, TARGET_PRINTER = 2 };
enum { DEPTH_COLOR = 3, DEPTH_COLOR16 = 5 };
enum { TRANSFER_FILTERED = 0 };

typedef struct { int present; FilePageInfo image; } Image;

static struct {
    int open;
    char *logPath;
    Image memory, page, lastSaved, lastImport;
    char *cachePath;
    int documentOpen;
    char *documentPath;
    FileDocumentInfo document;
    int usbPrinters;
    NetworkPrinterList network;
    PrinterQueueList queue;
    int nextJob;
    void *viewers[8];
} engine;

static void write_log(const char *line)
{
    FILE *f = engine.logPath ? fopen(engine.logPath, "a") : NULL;
    if (!f) return;
    fprintf(f, "%s\n", line);
    fclose(f);
}

static void replace(char **slot, char *value) { free(*slot); *slot = value; }

static void reset_engine(void)
{
    int i;
    free_properties();
    free(engine.logPath); free(engine.cachePath); free(engine.documentPath);
    for (i = 0; i < 8; i++) free(engine.viewers[i]);
    memset(&engine, 0, sizeof engine);
}

/* Documents and memory cache files are records: "TASKSTUB format pages", then one line per page. */
static uint32_t write_record(const char *path, const FileDocumentInfo *info)
{
    FILE *f = path ? fopen(path, "w") : NULL;
    int i;
    if (!f) return E_FILE;
    fprintf(f, "TASKSTUB %d %d\n", info->format, info->pageCount);
    for (i = 0; i < info->pageCount; i++)
        fprintf(f, "%d %d %d %d\n", info->pages[i].colorDepth, info->pages[i].resolution,
                info->pages[i].width, info->pages[i].length);
    return fclose(f) == 0 ? 0 : E_FILE;
}

static uint32_t read_record(const char *path, FileDocumentInfo *info)
{
    FILE *f = path ? fopen(path, "r") : NULL;
    FileDocumentInfo r;
    int i, ok;
    if (!f) return E_FILE;
    memset(&r, 0, sizeof r);
    ok = fscanf(f, "TASKSTUB %d %d", &r.format, &r.pageCount) == 2 && r.pageCount > 0 && r.pageCount <= MAX_PAGES;
    for (i = 0; ok && i < r.pageCount; i++)
        ok = fscanf(f, "%d %d %d %d", &r.pages[i].colorDepth, &r.pages[i].resolution,
                    &r.pages[i].width, &r.pages[i].length) == 4;
    fclose(f);
    if (!ok) return E_FILE;
    *info = r;
    return 0;
}

/* ---- library ---- */

uint32_t OpenLibrary(const wchar *logDirectory, const wchar *demoImage, int32_t driverSetup)
{
    char *dir = to_utf8(logDirectory), *demo = to_utf8(demoImage), line[600];
    FILE *f;
    reset_engine();
    engine.logPath = malloc(strlen(dir) + 16);
    sprintf(engine.logPath, "%s/Task.log", dir);
    free(dir);
    f = fopen(engine.logPath, "a");
    if (!f) {
        free(demo);
        replace(&engine.logPath, NULL);
        return E_LOG;
    }
    fclose(f);
    /* The demo driver scans the demo image, so it must exist. */
    f = driverSetup == 1 ? fopen(demo, "r") : NULL;
    if (driverSetup == 1 && !f) {
        free(demo);
        replace(&engine.logPath, NULL);
        return E_FILE;
    }
    if (f) fclose(f);
    snprintf(line, sizeof line, "OpenLibrary driver %d demo '%s'", driverSetup, demo);
    free(demo);
    write_log(line);
    engine.open = 1;
    return 0;
}

uint32_t CloseLibrary(void)
{
    write_log("CloseLibrary");
    reset_engine();
    return 0;
}

uint32_t GetErrorText(uint32_t code, wchar *english, wchar *localized, int32_t length)
{
    size_t i;
    char e[300], l[300];
    snprintf(e, sizeof e, "%u-%u: Unknown error.", (code >> 16) & 0x3FFF, code & 0xFFFF);
    snprintf(l, sizeof l, "%u-%u: Unbekannter Fehler.", (code >> 16) & 0x3FFF, code & 0xFFFF);
    for (i = 0; i < sizeof texts / sizeof texts[0]; i++)
        if (texts[i].code == code) {
            snprintf(e, sizeof e, "%u-%u: %s", (code >> 16) & 0x3FFF, code & 0xFFFF, texts[i].english);
            snprintf(l, sizeof l, "%u-%u: %s", (code >> 16) & 0x3FFF, code & 0xFFFF, texts[i].german);
        }
    if (length <= 0) return E_PARAMETER;
    to_wide(english, (size_t)length, e);
    to_wide(localized, (size_t)length, l);
    return 0;
}

/* ---- scanner and printer ---- */

uint32_t SendScannerCommand_4x32I(int32_t command, int32_t p1, int32_t p2, int32_t p3, int32_t p4)
{
    char line[200];
    /* Reopen, MoveTable (TableMoveType None..ToRightWhileScanning), MoveBridge (ToPosition). */
    if (!engine.open) return E_NOT_OPEN;
    if (command < 0 || command > 2 || (command == 1 && (p1 < 0 || p1 > 5)) || (command == 2 && p1 != 0))
        return E_PARAMETER;
    snprintf(line, sizeof line, "SendScannerCommand %d %d %d %d %d", command, p1, p2, p3, p4);
    write_log(line);
    return 0;
}

uint32_t SendScannerCommand(int32_t command) { return SendScannerCommand_4x32I(command, 0, 0, 0, 0); }

static int printer_count(void) { return engine.usbPrinters + engine.network.count; }

static void add_job(const wchar *name)
{
    PrinterQueueItem *job;
    char id[32];
    if (engine.queue.count == MAX_PRINTERS) return;
    job = &engine.queue.items[engine.queue.count++];
    snprintf(id, sizeof id, "%d", ++engine.nextJob);
    to_wide(job->jobId, 64, id);
    copy_wide(job->documentName, 256, name);
}

uint32_t SendPrinterCommand(int32_t command)
{
    wchar name[16];
    if (printer_count() == 0) return E_NO_PRINTER;
    if (command == 0) engine.queue.count = 0;           /* Reset empties the queue. */
    else if (command == 1) { to_wide(name, 16, "Test page"); add_job(name); }
    else return E_PARAMETER;
    return 0;
}

/* There is no network here: the printers found are the network printers added before. */
uint32_t DiscoverNetworkPrinters(NetworkPrinterList *list)
{
    *list = engine.network;
    return 0;
}

static void name_for_address(wchar *name, const wchar *ip)
{
    char *a = to_utf8(ip), text[300];
    snprintf(text, sizeof text, "Printer at %s", a);
    free(a);
    to_wide(name, 256, text);
}

uint32_t GetNetworkPrinterName(NetworkPrinterItem *item)
{
    if (wlen(item->ipAddress) == 0) return E_PARAMETER;
    name_for_address(item->name, item->ipAddress);
    return 0;
}

uint32_t GetPrinterQueue(PrinterQueueList *queue)
{
    *queue = engine.queue;
    return 0;
}

uint32_t AddPrinter(bool8 usb, const wchar *ipAddress)
{
    NetworkPrinterItem *item;
    if (usb) { engine.usbPrinters++; return 0; }
    if (wlen(ipAddress) == 0 || engine.network.count == MAX_PRINTERS) return E_PARAMETER;
    item = &engine.network.items[engine.network.count++];
    copy_wide(item->ipAddress, 64, ipAddress);
    name_for_address(item->name, ipAddress);
    return 0;
}

uint32_t RemovePrinter(const wchar *printer)
{
    int i;
    for (i = 0; i < engine.network.count; i++)
        if (wide_equal(engine.network.items[i].name, printer)) {
            engine.network.items[i] = engine.network.items[--engine.network.count];
            return 0;
        }
    return E_NO_PRINTER;
}

uint32_t CancelPrintJob(const wchar *jobId)
{
    int i;
    for (i = 0; i < engine.queue.count; i++)
        if (wide_equal(engine.queue.items[i].jobId, jobId)) {
            memmove(&engine.queue.items[i], &engine.queue.items[i + 1],
                    (size_t)(engine.queue.count - i - 1) * sizeof(PrinterQueueItem));
            engine.queue.count--;
            return 0;
        }
    return E_NO_JOB;
}

uint32_t CleanupUsbPrinters(bool8 *purged)
{
    *purged = engine.usbPrinters > 0;
    engine.usbPrinters = 0;
    return 0;
}

/* ---- memory, documents and transfers ---- */

/* Transfers finish inside the call, so there is never one running to cancel or stop. */
uint32_t Cancel(void) { return 0; }

uint32_t StopTransfer(void) { return 0; }

uint32_t LoadMemory(MemoryWriterOptions *options)
{
    FileDocumentInfo info;
    char *path = to_utf8(options->cachePath);
    uint32_t rc = read_record(path, &info);
    if (rc) { free(path); return rc; }
    engine.memory.present = 1;
    engine.memory.image = info.pages[0];
    replace(&engine.cachePath, path);
    return 0;
}

uint32_t SaveMemory(void)
{
    FileDocumentInfo info;
    if (!engine.memory.present) return E_MEMORY_EMPTY;
    memset(&info, 0, sizeof info);
    info.pageCount = 1;
    info.pages[0] = engine.memory.image;
    return write_record(engine.cachePath, &info);
}

uint32_t ClearMemory(void)
{
    memset(&engine.memory, 0, sizeof engine.memory);
    return 0;
}

uint32_t GetFileDocumentInfo(FileDocumentInfo *info, const wchar *file)
{
    char *path = to_utf8(file);
    uint32_t rc = read_record(path, info);
    free(path);
    return rc;
}

static uint32_t be32(const unsigned char *p) { return (uint32_t)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }

/* Reads the 'desc' tag of an ICC profile: ASCII in version 2 ('desc'), UTF-16BE in version 4 ('mluc'). */
uint32_t GetIccDescription(wchar *description, int32_t length, const wchar *file)
{
    char *path = to_utf8(file);
    FILE *f = fopen(path, "rb");
    unsigned char *d = NULL;
    long size = 0;
    uint32_t i, n, rc = E_FILE;
    free(path);
    if (!f) return E_FILE;
    if (length <= 0) { fclose(f); return E_PARAMETER; }
    fseek(f, 0, SEEK_END); size = ftell(f); fseek(f, 0, SEEK_SET);
    d = malloc(size > 0 ? (size_t)size : 1);
    if (size < 132 || fread(d, 1, (size_t)size, f) != (size_t)size || memcmp(d + 36, "acsp", 4) != 0) size = 0;
    fclose(f);
    n = size ? be32(d + 128) : 0;
    for (i = 0; i < n && 132 + 12 * (i + 1) <= (uint32_t)size; i++) {
        const unsigned char *t = d + 132 + 12 * i;
        uint32_t off = be32(t + 4), len = be32(t + 8), k, count;
        if (memcmp(t, "desc", 4) != 0 || off + len > (uint32_t)size || len < 12) continue;
        if (memcmp(d + off, "desc", 4) == 0) {
            count = be32(d + off + 8);
            for (k = 0; k < count && k + 1 < (uint32_t)length && 12 + k < len && d[off + 12 + k]; k++)
                description[k] = d[off + 12 + k];
            description[k] = 0;
            rc = 0;
        } else if (memcmp(d + off, "mluc", 4) == 0 && len >= 28) {
            uint32_t slen = be32(d + off + 20) / 2, soff = off + be32(d + off + 24);
            for (k = 0; k < slen && k + 1 < (uint32_t)length && soff + 2 * k + 1 < (uint32_t)size; k++)
                description[k] = (wchar)(d[soff + 2 * k] << 8 | d[soff + 2 * k + 1]);
            description[k] = 0;
            rc = 0;
        }
    }
    free(d);
    return rc;
}

/* The image a transfer reads: the requested scan area, page 0 of a file, or the memory image. */
static uint32_t read_source(const TransferOptions *o, FilePageInfo *image)
{
    FileDocumentInfo info;
    char *path;
    uint32_t rc;
    memset(image, 0, sizeof *image);
    switch (o->sourceOptions.source) {
    case SOURCE_SCANNER:
        if (!engine.open) return E_NOT_OPEN;
        if (o->sourceOptions.scannerOptions.width <= 0 || o->sourceOptions.scannerOptions.length < 0) return E_PARAMETER;
        image->width = o->sourceOptions.scannerOptions.width;
        /* Auto length (0) ends where the original ends; the blank original here is square. */
        image->length = o->sourceOptions.scannerOptions.length ? o->sourceOptions.scannerOptions.length : image->width;
        image->resolution = o->sourceOptions.scannerOptions.xDpi;
        image->colorDepth = o->transferType == TRANSFER_FILTERED ? o->filterOptions.colorDepthOptions.colorDepth
                          : o->sourceOptions.superScannerOptions.scanAs16Bit ? DEPTH_COLOR16 : DEPTH_COLOR;
        break;
    case SOURCE_FILE:
        path = to_utf8(o->sourceOptions.fileOptions.pathOptions.inputPath);
        rc = read_record(path, &info);
        free(path);
        if (rc) return rc;
        *image = info.pages[0];
        break;
    case SOURCE_MEMORY:
        if (!engine.memory.present) return E_MEMORY_EMPTY;
        *image = engine.memory.image;
        return 0;
    default:
        return E_PARAMETER;
    }
    engine.lastImport.present = 1;
    engine.lastImport.image = *image;
    return 0;
}

static uint32_t write_target(const TransferOptions *o, const FilePageInfo *image)
{
    switch (o->targetOptions.target) {
    case TARGET_MEMORY:
        engine.memory.present = 1;
        engine.memory.image = *image;
        replace(&engine.cachePath, o->memoryWriterOptions.cachePath ? to_utf8(o->memoryWriterOptions.cachePath) : NULL);
        return 0;
    case TARGET_FILE:
        if (engine.page.present) return E_PAGE_OPEN;
        if (!engine.documentOpen) {
            if (wlen(o->targetOptions.outputPath) == 0) return E_PARAMETER;
            memset(&engine.document, 0, sizeof engine.document);
            engine.document.format = o->targetOptions.format;
            replace(&engine.documentPath, to_utf8(o->targetOptions.outputPath));
            engine.documentOpen = 1;
        }
        engine.page.present = 1;
        engine.page.image = *image;
        return 0;
    case TARGET_PRINTER:
        if (printer_count() == 0) return E_NO_PRINTER;
        add_job(o->targetOptions.outputPath);
        return 0;
    default:
        return E_PARAMETER;
    }
}

static void set_result(ImageTransferResult *result, uint32_t rc)
{
    wchar localized[1024];
    result->result = rc;
    result->errorText[0] = 0;
    if (rc) GetErrorText(rc, result->errorText, localized, 1024);
}

uint32_t Transfer(TransferOptions *options, ImageTransferResult *result)
{
    FilePageInfo image;
    uint32_t rc = read_source(options, &image);
    if (!rc) rc = write_target(options, &image);
    set_result(result, rc);
    return rc;
}

/* Each scan of the stitch wizard is joined to the right of the memory image. */
uint32_t StitchWizardTransfer(TransferOptions *options, ImageTransferResult *result)
{
    FilePageInfo image;
    uint32_t rc = options->sourceOptions.source == SOURCE_MEMORY ? E_PARAMETER : read_source(options, &image);
    if (!rc) {
        if (engine.memory.present) {
            image.width += engine.memory.image.width;
            if (engine.memory.image.length > image.length) image.length = engine.memory.image.length;
        }
        engine.memory.present = 1;
        engine.memory.image = image;
    }
    set_result(result, rc);
    return rc;
}

uint32_t CloseStitchWizard(bool8 cancel)
{
    if (cancel) ClearMemory();
    return 0;
}

uint32_t ClosePage(bool8 cancel)
{
    if (!engine.page.present) return E_NO_PAGE;
    if (!cancel && engine.document.pageCount < MAX_PAGES)
        engine.document.pages[engine.document.pageCount++] = engine.page.image;
    engine.page.present = 0;
    return 0;
}

/* Writes the closed pages; an open page is dropped. */
uint32_t CloseDocument(bool8 cancel)
{
    uint32_t rc = 0;
    if (!engine.documentOpen) return E_NO_DOCUMENT;
    if (!cancel && engine.document.pageCount > 0) {
        rc = write_record(engine.documentPath, &engine.document);
        if (!rc) {
            engine.lastSaved.present = 1;
            engine.lastSaved.image = engine.document.pages[engine.document.pageCount - 1];
        }
    }
    engine.page.present = 0;
    engine.documentOpen = 0;
    memset(&engine.document, 0, sizeof engine.document);
    return rc;
}

bool8 IsDocumentOpen(void) { return (bool8)engine.documentOpen; }

bool8 IsPageOpen(void) { return (bool8)engine.page.present; }

int32_t PageCount(void) { return engine.document.pageCount; }

uint32_t GetMemoryDataSize(int32_t *width, int32_t *length)
{
    *width = engine.memory.image.width;
    *length = engine.memory.image.length;
    return 0;
}

uint32_t GetLastSavedImageSize(int32_t *width, int32_t *length)
{
    *width = engine.lastSaved.image.width;
    *length = engine.lastSaved.image.length;
    return 0;
}

uint32_t GetLastImportImageSize(int32_t *width, int32_t *length)
{
    *width = engine.lastImport.image.width;
    *length = engine.lastImport.image.length;
    return 0;
}

/* ---- detection: neutral values for the blank image ---- */

static uint32_t check_detect_source(const TransferOptions *o)
{
    return o->sourceOptions.source == SOURCE_MEMORY && !engine.memory.present ? E_MEMORY_EMPTY : 0;
}

uint32_t DetectSize(FilterSizeDetectResult *size)
{
    memset(size, 0, sizeof *size);
    if (!engine.memory.present) return 0;
    size->hasResult = 1;
    size->right = engine.memory.image.width;
    size->bottom = engine.memory.image.length;
    size->dpiX = size->dpiY = engine.memory.image.resolution;
    return 0;
}

uint32_t PickBlackPoint(TransferOptions *o, uint8_t *value) { *value = 0x00; return check_detect_source(o); }

uint32_t PickWhitePoint(TransferOptions *o, uint8_t *value) { *value = 0xFF; return check_detect_source(o); }

uint32_t PickGrayBalance(TransferOptions *o, double *red, double *green, double *blue)
{
    *red = *green = *blue = 1.0;
    return check_detect_source(o);
}

uint32_t DetectBWPoint(TransferOptions *o, uint8_t *black, uint8_t *white)
{
    *black = 0x00; *white = 0xFF;
    return check_detect_source(o);
}

uint32_t DetectBWLevel(TransferOptions *o, uint8_t *black, uint8_t *white)
{
    *black = 0x00; *white = 0xFF;
    return check_detect_source(o);
}

uint32_t DetectAlignment(TransferOptions *o, double *angle) { *angle = 0.0; return check_detect_source(o); }

/* An even gray ramp of wantedSize entries (at most 256). */
uint32_t DetectPalette(TransferOptions *o, RGBQUAD *palette, int32_t *wantedSize)
{
    int32_t i, n = *wantedSize > 256 ? 256 : *wantedSize;
    if (n < 1) return E_PARAMETER;
    for (i = 0; i < n; i++) {
        uint8_t g = (uint8_t)(n == 1 ? 0 : i * 255 / (n - 1));
        palette[i].blue = palette[i].green = palette[i].red = g;
        palette[i].reserved = 0;
    }
    *wantedSize = n;
    return check_detect_source(o);
}

/* Every pixel of the blank image is white. */
uint32_t DetectHistogram(TransferOptions *o, int32_t *histogram)
{
    memset(histogram, 0, 256 * sizeof(int32_t));
    histogram[255] = engine.memory.image.width * engine.memory.image.length;
    return check_detect_source(o);
}

/* ---- scanner state ---- */

uint32_t GetLaserMetaData(LaserMetaData *data)
{
    /* No original under the lasers: no height is trusted. */
    memset(data, 0, sizeof *data);
    return 0;
}

uint32_t IsCalibrated(int32_t cycleMode, bool8 *calibrated)
{
    if (cycleMode < 0 || cycleMode > 3) return E_PARAMETER;
    if (!engine.open) return E_NOT_OPEN;
    *calibrated = 1;
    return 0;
}

/* ---- viewer chains ---- */

uint32_t CreateViewerChain(ViewerChainOptions *options)
{
    int i;
    if (options->width <= 0 || options->length <= 0) return E_PARAMETER;
    for (i = 0; i < 8; i++)
        if (!engine.viewers[i]) {
            engine.viewers[i] = malloc(sizeof *options);
            memcpy(engine.viewers[i], options, sizeof *options);
            options->handle = engine.viewers[i];
            return 0;
        }
    return E_VIEWER;
}

uint32_t DestroyViewerChain(void *handle)
{
    int i;
    for (i = 0; i < 8; i++)
        if (handle && engine.viewers[i] == handle) {
            free(engine.viewers[i]);
            engine.viewers[i] = NULL;
            return 0;
        }
    return E_VIEWER;
}

/* ---- properties ---- */

uint32_t SetPropertyValue(const wchar *name, VARIANT *value)
{
    Property *p;
    int i;
    if (wlen(name) == 0) return E_PARAMETER;
    if (!is_supported(value->vt)) return E_VALUE_TYPE;
    p = find_property(name);
    if (!p) {
        p = calloc(1, sizeof *p);
        p->name = malloc((wlen(name) + 1) * sizeof(wchar));
        copy_wide(p->name, wlen(name) + 1, name);
        variant_copy(&p->first, value);
        p->next = properties;
        properties = p;
    } else if (p->value.vt != value->vt) {
        return E_VALUE_TYPE;
    }
    variant_copy(&p->value, value);
    if (is_number(value->vt)) {
        if (!p->minimum.vt || as_double(value) < as_double(&p->minimum)) variant_copy(&p->minimum, value);
        if (!p->maximum.vt || as_double(value) > as_double(&p->maximum)) variant_copy(&p->maximum, value);
    }
    for (i = 0; i < p->valueCount && !variant_equal(&p->values[i], value); i++) {}
    if (i == p->valueCount && i < MAX_VALUES) variant_copy(&p->values[p->valueCount++], value);
    return 0;
}

static uint32_t read_property(const wchar *name, VARIANT *out, int first)
{
    Property *p = find_property(name);
    if (!p) { variant_clear(out); return E_PROPERTY; }
    variant_copy(out, first ? &p->first : &p->value);
    return 0;
}

uint32_t GetPropertyValue(const wchar *name, VARIANT *value) { return read_property(name, value, 0); }

uint32_t GetPropertyDefault(const wchar *name, VARIANT *value) { return read_property(name, value, 1); }

bool8 IsPropertySupported(const wchar *name) { return find_property(name) != NULL; }

uint32_t GetPropertyInfo(const wchar *name, PropertyInfo *info)
{
    Property *p = find_property(name);
    size_t n = wlen(name), i;
    if (!p) return E_PROPERTY;
    copy_wide(info->name, 64, name);
    /* The localized name is the name without its module prefix ("TE_Gamma" gives "Gamma"). */
    for (i = 0; i < n && name[i] != '_'; i++) {}
    copy_wide(info->localizedName, 256, i < n ? name + i + 1 : name);
    info->valueType = p->value.vt;
    info->readOnly = 0;
    return 0;
}

uint32_t GetPropertyInterval(const wchar *name, VARIANT *minimum, VARIANT *maximum, VARIANT *increment)
{
    Property *p = find_property(name);
    VARIANT unit;
    if (!p) return E_PROPERTY;
    if (!is_number(p->value.vt)) return E_NO_INTERVAL;
    variant_copy(minimum, &p->minimum);
    variant_copy(maximum, &p->maximum);
    unit_of(&unit, &p->value);
    variant_copy(increment, &unit);
    return 0;
}

uint32_t GetPropertyEnumeration(const wchar *name, VARIANT *hardcoded, VARIANT *localized)
{
    Property *p = find_property(name);
    VARIANT texts[MAX_VALUES];
    wchar buffer[64];
    char number[40];
    int i;
    if (!p) return E_PROPERTY;
    for (i = 0; i < p->valueCount; i++) {
        memset(&texts[i], 0, sizeof texts[i]);
        texts[i].vt = VT_BSTR;
        if (p->values[i].vt == VT_BSTR) {
            texts[i].u.bstr = bstr_alloc(p->values[i].u.bstr, bstr_len(p->values[i].u.bstr));
        } else {
            snprintf(number, sizeof number, "%g", p->values[i].vt == VT_BOOL ? (p->values[i].u.boolean ? 1.0 : 0.0) : as_double(&p->values[i]));
            to_wide(buffer, 64, number);
            texts[i].u.bstr = bstr_alloc(buffer, wlen(buffer));
        }
    }
    put_array(hardcoded, VT_VARIANT, p->values, p->valueCount);
    put_array(localized, VT_BSTR, texts, p->valueCount);
    for (i = 0; i < p->valueCount; i++) variant_clear(&texts[i]);
    return 0;
}

/* The names of one module's properties ("TE" lists "TE_..."); an empty module lists all. */
uint32_t GetPropertyNames(const wchar *module, VARIANT *names)
{
    VARIANT items[256];
    Property *p;
    size_t m = wlen(module);
    int n = 0, i;
    for (p = properties; p && n < 256; p = p->next)
        if (m == 0 || (wlen(p->name) > m && memcmp(p->name, module, m * sizeof(wchar)) == 0 && p->name[m] == '_')) {
            memset(&items[n], 0, sizeof items[n]);
            items[n].vt = VT_BSTR;
            items[n++].u.bstr = bstr_alloc(p->name, wlen(p->name));
        }
    put_array(names, VT_BSTR, items, n);
    for (i = 0; i < n; i++) variant_clear(&items[i]);
    return 0;
}
