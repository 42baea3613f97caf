/*
 * Stand-in for the TMEX 1-Wire driver (ibfs32.dll / ibfs64.dll) and the iButton reader behind it: a plain
 * device that MelbeTia loads by the names it imports (built as libibfs64.so, mapped in MelbeTia.dll.config).
 *
 * Buttons are in-memory images: a ROM serial (family, 6 serial bytes, CRC8), 32-byte memory pages, a
 * scratchpad and, for the DS1994 (family 0x04), the clock registers at 0x200 with a counter that runs in
 * seconds. The TMEX calls work on these images as the 1-Wire API does: sessions on ports 1..15, the ROM
 * search (first/next/family), the selected device's memory commands streamed byte by byte (write, read and
 * copy scratchpad, read memory, erase scratchpad) and the TMEX file structure: a directory of 7-byte entries
 * in page 0 (with a local page bitmap) and files as chains of pages, each page a length byte, up to 28 data
 * bytes, a continuation page and an inverted CRC16 seeded with the page number.
 *
 * The caller's state buffer holds the current ROM and the search position, as with the real driver.
 * Buttons are put on a port with the extra export IbfsInsertButton (blank, or holding a given memory image, as
 * a button that was formatted and written before) and taken off with IbfsRemoveButtons.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MAX_BUTTONS 32
#define MAX_SESSIONS 64
#define MAX_HANDLES 16
#define PAGE 32
#define UDP_DATA 28
#define MAX_DIR_ENTRIES 64

/* TMEX return codes */
#define XNO_DEVICE -1
#define XFILE_READ_ERR -3
#define XBUFFER_TOO_SMALL -4
#define XHANDLE_NOT_AVAIL -5
#define XFILE_NOT_FOUND -6
#define XREPEAT_FILE -7
#define XHANDLE_NOT_USED -8
#define XFILE_WRITE_ONLY -9
#define XOUT_OF_SPACE -10
#define XFILE_READ_ONLY -12
#define XBAD_FILENAME -14
#define XCANT_DEL_READ_ONLY -15
#define XHANDLE_NOT_EXIST -16
#define XINVALID_SESSION -200

/* Offsets in the caller's state buffer */
#define ST_ROM 0          /* current device ROM, 8 bytes, all zero: none */
#define ST_LAST 8         /* ROM last found by the search, 8 bytes */
#define ST_FAMILY 16      /* 1: a family search is set up, family in the next byte */
#define ST_FILEIDX 18     /* directory position of TMFirstFile/TMNextFile */

typedef struct {
    int used;
    short port;
    uint8_t rom[8];
    int pages;            /* data pages of the memory */
    int memsize;
    uint8_t *mem;
    uint8_t scratch[PAGE];
    uint16_t ta;
    uint8_t es;
    uint32_t rtcBase;     /* clock counter (seconds) at rtcSet */
    time_t rtcSet;
} Button;

typedef struct {
    int used;
    int handle;
    short port;
    int sel;              /* selected button or -1 */
    int cmd;              /* memory command in progress, 0: waiting for one */
    int pos;              /* bytes of the command so far (after the command byte) */
    int off;              /* scratchpad or memory position */
    int ended;
    uint16_t crc;
    int crcOut;
    int speed;
} Session;

typedef struct {
    int used;
    int button;
    int create;
    int written;
    uint8_t name[5];
} FileHandle;

typedef struct {
    uint8_t name[4];
    uint8_t ext;
    uint8_t start;
    uint8_t npages;
} DirEntry;

typedef struct {
    uint32_t bitmap;
    int count;
    DirEntry e[MAX_DIR_ENTRIES];
    int dirPages[MAX_DIR_ENTRIES];
    int dirPageCount;
} Directory;

static Button buttons[MAX_BUTTONS];
static Session sessions[MAX_SESSIONS];
static FileHandle handles[MAX_HANDLES];
static int nextSessionHandle = 1000;

static const uint8_t oddparity[16] = { 0, 1, 1, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 1, 1, 0 };

static uint16_t crc16(uint16_t data, uint16_t crc)
{
    data = (uint16_t)((data ^ (crc & 0xFF)) & 0xFF);
    crc >>= 8;
    if (oddparity[data & 0x0F] ^ oddparity[data >> 4])
        crc ^= 0xC001;
    data <<= 6;
    crc ^= data;
    data <<= 1;
    crc ^= data;
    return crc;
}

static uint8_t crc8(uint8_t crc, uint8_t data)
{
    crc ^= data;
    for (int i = 0; i < 8; i++)
        crc = (crc & 1) ? (uint8_t)((crc >> 1) ^ 0x8C) : (uint8_t)(crc >> 1);
    return crc;
}

/* ---------------------------------------------------------------- buttons and sessions */

static Session *findSession(int h)
{
    for (int i = 0; i < MAX_SESSIONS; i++)
        if (sessions[i].used && sessions[i].handle == h)
            return &sessions[i];
    return NULL;
}

static int findButton(short port, const uint8_t *rom)
{
    for (int i = 0; i < MAX_BUTTONS; i++)
        if (buttons[i].used && buttons[i].port == port && memcmp(buttons[i].rom, rom, 8) == 0)
            return i;
    return -1;
}

static int romIsZero(const uint8_t *rom)
{
    for (int i = 0; i < 8; i++)
        if (rom[i])
            return 0;
    return 1;
}

/* Search order: family first, then the serial bytes. */
static int romCompare(const uint8_t *a, const uint8_t *b)
{
    for (int i = 0; i < 8; i++)
        if (a[i] != b[i])
            return a[i] < b[i] ? -1 : 1;
    return 0;
}

/* Button of the state buffer's current ROM on the session's port, or -1. */
static int currentButton(Session *s, const uint8_t *state)
{
    if (s == NULL || state == NULL || romIsZero(state + ST_ROM))
        return -1;
    return findButton(s->port, state + ST_ROM);
}

static uint32_t rtcNow(Button *b)
{
    return b->rtcBase + (uint32_t)(time(NULL) - b->rtcSet);
}

static uint8_t readMem(Button *b, int addr)
{
    if (addr < 0 || addr >= b->memsize)
        return 0xFF;
    if (b->rom[0] == 0x04 && addr >= 0x203 && addr <= 0x206)
        return (uint8_t)(rtcNow(b) >> (8 * (addr - 0x203)));
    return b->mem[addr];
}

/* Puts a button on the port; its memory starts as the first len bytes of image (image may be NULL: blank). */
int IbfsInsertButton(short port, const uint8_t *rom7, const uint8_t *image, int len)
{
    int pages;
    switch (rom7[0]) {
    case 0x04: pages = 16; break;
    case 0x18: pages = 16; break;
    case 0x0C: pages = 256; break;
    default: pages = 16; break;
    }

    for (int i = 0; i < MAX_BUTTONS; i++) {
        Button *b = &buttons[i];
        if (b->used)
            continue;
        memset(b, 0, sizeof(*b));
        memcpy(b->rom, rom7, 7);
        uint8_t c = 0;
        for (int k = 0; k < 7; k++)
            c = crc8(c, rom7[k]);
        b->rom[7] = c;
        if (findButton(port, b->rom) >= 0)
            return -1;
        b->used = 1;
        b->port = port;
        b->pages = pages;
        b->memsize = pages > 16 ? pages * PAGE : 0x280;
        b->mem = calloc((size_t)b->memsize, 1);
        if (image != NULL && len > 0)
            memcpy(b->mem, image, (size_t)(len < b->memsize ? len : b->memsize));
        b->rtcSet = time(NULL);
        return i;
    }
    return -1;
}

void IbfsRemoveButtons(void)
{
    for (int i = 0; i < MAX_BUTTONS; i++) {
        free(buttons[i].mem);
        memset(&buttons[i], 0, sizeof(buttons[i]));
    }
    memset(handles, 0, sizeof(handles));
}

int TMExtendedStartSession(short portNum, short portType, int *options)
{
    (void)portType;
    (void)options;
    if (portNum < 0 || portNum > 15)
        return XINVALID_SESSION;
    for (int i = 0; i < MAX_SESSIONS; i++) {
        if (!sessions[i].used) {
            memset(&sessions[i], 0, sizeof(sessions[i]));
            sessions[i].used = 1;
            sessions[i].handle = nextSessionHandle++;
            sessions[i].port = portNum;
            sessions[i].sel = -1;
            return sessions[i].handle;
        }
    }
    return 0;
}

short TMEndSession(int h)
{
    Session *s = findSession(h);
    if (s == NULL)
        return 0;
    s->used = 0;
    return 1;
}

short TMValidSession(int h)
{
    return findSession(h) != NULL ? 1 : 0;
}

short TMSetup(int h)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    s->sel = -1;
    for (int i = 0; i < MAX_BUTTONS; i++)
        if (buttons[i].used && buttons[i].port == s->port)
            return 1;
    return 0;
}

/* ---------------------------------------------------------------- search */

static short searchFrom(Session *s, uint8_t *state, const uint8_t *after, int family)
{
    int best = -1;
    for (int i = 0; i < MAX_BUTTONS; i++) {
        Button *b = &buttons[i];
        if (!b->used || b->port != s->port)
            continue;
        if (family >= 0 ? b->rom[0] < family : (after != NULL && romCompare(b->rom, after) <= 0))
            continue;
        if (best < 0 || romCompare(b->rom, buttons[best].rom) < 0)
            best = i;
    }
    if (best < 0)
        return 0;
    memcpy(state + ST_ROM, buttons[best].rom, 8);
    memcpy(state + ST_LAST, buttons[best].rom, 8);
    return 1;
}

short TMFirst(int h, uint8_t *state)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    state[ST_FAMILY] = 0;
    return searchFrom(s, state, NULL, -1);
}

short TMNext(int h, uint8_t *state)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    if (state[ST_FAMILY]) {
        state[ST_FAMILY] = 0;
        return searchFrom(s, state, NULL, state[ST_FAMILY + 1]);
    }
    return searchFrom(s, state, romIsZero(state + ST_LAST) ? NULL : state + ST_LAST, -1);
}

short TMFamilySearchSetup(int h, uint8_t *state, short family)
{
    if (findSession(h) == NULL)
        return XINVALID_SESSION;
    state[ST_FAMILY] = 1;
    state[ST_FAMILY + 1] = (uint8_t)family;
    return 1;
}

short TMRom(int h, uint8_t *state, short *rom)
{
    if (findSession(h) == NULL)
        return XINVALID_SESSION;
    if (rom[0] == 0) {
        for (int i = 0; i < 8; i++)
            rom[i] = state[ST_ROM + i];
    } else {
        for (int i = 0; i < 8; i++)
            state[ST_ROM + i] = (uint8_t)rom[i];
    }
    return 1;
}

short TMStrongAccess(int h, uint8_t *state)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    s->sel = currentButton(s, state);
    s->cmd = 0;
    return s->sel >= 0 ? 1 : 0;
}

/* ---------------------------------------------------------------- memory commands */

static void copyScratch(Button *b)
{
    int start = b->ta & 0x1F;
    int end = b->es & 0x1F;
    int base = b->ta & ~0x1F;
    int rtcWritten = 0;
    for (int i = start; i <= end; i++) {
        int addr = base + i;
        if (addr < b->memsize) {
            b->mem[addr] = b->scratch[i];
            if (addr >= 0x203 && addr <= 0x206)
                rtcWritten = 1;
        }
    }
    if (b->rom[0] == 0x04 && rtcWritten) {
        b->rtcBase = (uint32_t)b->mem[0x203] | ((uint32_t)b->mem[0x204] << 8) |
                     ((uint32_t)b->mem[0x205] << 16) | ((uint32_t)b->mem[0x206] << 24);
        b->rtcSet = time(NULL);
    }
    b->es |= 0x80;
}

/* One byte on the wire: what the host sends, wired-AND with what the selected device drives. */
static uint8_t touch(Session *s, uint8_t host)
{
    if (s->sel < 0)
        return host;

    Button *b = &buttons[s->sel];
    uint8_t dev = 0xFF;

    if (s->cmd == 0) {
        s->cmd = host;
        s->pos = 0;
        s->ended = 0;
        s->crcOut = 0;
        s->crc = crc16(host, 0);
        return host;
    }

    switch (s->cmd) {
    case 0x0F: /* write scratchpad */
        if (s->pos == 0) {
            s->off = host;
        } else if (s->pos == 1) {
            b->ta = (uint16_t)(s->off | (host << 8));
            s->off = b->ta & 0x1F;
            b->es = (uint8_t)s->off;
        } else if (!s->ended) {
            b->scratch[s->off] = host;
            b->es = (uint8_t)s->off;
            if (++s->off == PAGE)
                s->ended = 1;
        } else if (b->rom[0] == 0x18 && s->crcOut < 2) {
            dev = (uint8_t)(~(s->crcOut++ == 0 ? s->crc : s->crc >> 8));
        }
        if (s->pos < 2 || (s->ended && s->crcOut == 0) || (!s->ended))
            s->crc = crc16(host, s->crc);
        break;

    case 0xAA: /* read scratchpad */
        if (s->pos == 0)
            dev = (uint8_t)b->ta;
        else if (s->pos == 1)
            dev = (uint8_t)(b->ta >> 8);
        else if (s->pos == 2) {
            dev = b->es;
            s->off = b->ta & 0x1F;
        } else if (s->off < PAGE)
            dev = b->scratch[s->off++];
        else if (b->rom[0] == 0x18 && s->crcOut < 2)
            dev = (uint8_t)(~(s->crcOut++ == 0 ? s->crc : s->crc >> 8));
        if (s->crcOut == 0)
            s->crc = crc16(dev & host, s->crc);
        break;

    case 0x55: /* copy scratchpad: the address and E/S bytes must match */
        if (s->pos == 0)
            s->off = host;
        else if (s->pos == 1)
            s->off |= host << 8;
        else if (s->pos == 2) {
            if (s->off == b->ta && host == b->es) {
                copyScratch(b);
                s->ended = 1;
            }
        } else if (s->ended)
            dev = 0xAA;
        break;

    case 0xF0: /* read memory */
        if (s->pos == 0)
            s->off = host;
        else if (s->pos == 1)
            s->off |= host << 8;
        else
            dev = readMem(b, s->off++);
        break;

    case 0xC3: /* erase scratchpad */
        if (s->pos == 1)
            memset(b->scratch, 0xFF, sizeof(b->scratch));
        else if (s->pos > 1)
            dev = 0xAA;
        break;

    default:
        break;
    }

    s->pos++;
    return (uint8_t)(dev & host);
}

short TMBlockStream(int h, uint8_t *buf, short len)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    for (int i = 0; i < len; i++)
        buf[i] = touch(s, buf[i]);
    return len;
}

short TMTouchByte(int h, short outbyte)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    return touch(s, (uint8_t)outbyte);
}

short TMTouchReset(int h)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    s->sel = -1;
    s->cmd = 0;
    for (int i = 0; i < MAX_BUTTONS; i++)
        if (buttons[i].used && buttons[i].port == s->port)
            return 1;
    return 0;
}

short TMOneWireCom(int h, short operation, short timeType)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    if (operation == 0)
        s->speed = timeType;
    return (short)s->speed;
}

short TMCRC(short length, const uint8_t *buf, uint16_t seed, short type)
{
    if (type == 0) {
        uint8_t c = (uint8_t)seed;
        for (int i = 0; i < length; i++)
            c = crc8(c, buf[i]);
        return c;
    }
    uint16_t c = seed;
    for (int i = 0; i < length; i++)
        c = crc16(buf[i], c);
    return (short)c;
}

/* ---------------------------------------------------------------- TMEX file structure */

static int usablePages(Button *b)
{
    return b->pages < 32 ? b->pages : 32;
}

static int readUdp(Button *b, int page, uint8_t *data)
{
    uint8_t *p = b->mem + page * PAGE;
    int len = p[0];
    if (len == 0 || len > 29)
        return -1;
    uint16_t crc = crc16((uint16_t)len, (uint16_t)page);
    for (int i = 0; i < len; i++) {
        data[i] = p[1 + i];
        crc = crc16(p[1 + i], crc);
    }
    crc = crc16(p[1 + len], crc);
    crc = crc16(p[2 + len], crc);
    return crc == 0xB001 ? len : -1;
}

static void writeUdp(Button *b, int page, const uint8_t *data, int len)
{
    uint8_t *p = b->mem + page * PAGE;
    uint16_t crc = crc16((uint16_t)len, (uint16_t)page);
    p[0] = (uint8_t)len;
    for (int i = 0; i < len; i++) {
        p[1 + i] = data[i];
        crc = crc16(data[i], crc);
    }
    p[1 + len] = (uint8_t)~(crc & 0xFF);
    p[2 + len] = (uint8_t)~(crc >> 8);
}

static int loadDir(Button *b, Directory *d)
{
    uint8_t data[29];
    int page = 0, first = 1;
    memset(d, 0, sizeof(*d));
    do {
        int len = readUdp(b, page, data);
        if (len < 1 || (len - 1) % 7 != 0 || d->dirPageCount >= MAX_DIR_ENTRIES)
            return XFILE_READ_ERR;
        int i = 0;
        if (first) {
            if (len < 8 || data[0] != 0xAA || data[1] != 0 || (data[2] & 0x80) == 0)
                return XFILE_READ_ERR;
            d->bitmap = (uint32_t)data[3] | ((uint32_t)data[4] << 8) | ((uint32_t)data[5] << 16) | ((uint32_t)data[6] << 24);
            i = 7;
        }
        for (; i + 7 <= len - 1 && d->count < MAX_DIR_ENTRIES; i += 7)
            memcpy(&d->e[d->count++], data + i, 7);
        d->dirPages[d->dirPageCount++] = page;
        page = data[len - 1];
        first = 0;
    } while (page != 0 && page < usablePages(b));
    return 0;
}

static int allocPage(Button *b, Directory *d)
{
    for (int p = 1; p < usablePages(b); p++) {
        if (!(d->bitmap & (1u << p))) {
            d->bitmap |= 1u << p;
            return p;
        }
    }
    return -1;
}

static int freePages(Button *b, Directory *d)
{
    int n = 0;
    for (int p = 1; p < usablePages(b); p++)
        if (!(d->bitmap & (1u << p)))
            n++;
    return n;
}

static int dirPagesFor(int entries)
{
    return entries <= 3 ? 1 : 1 + (entries - 3 + 3) / 4;
}

static int saveDir(Button *b, Directory *d)
{
    int need = dirPagesFor(d->count);
    while (d->dirPageCount > need)
        d->bitmap &= ~(1u << d->dirPages[--d->dirPageCount]);
    while (d->dirPageCount < need) {
        int p = allocPage(b, d);
        if (p < 0)
            return XOUT_OF_SPACE;
        d->dirPages[d->dirPageCount++] = p;
    }
    d->bitmap |= 1u;

    int e = 0;
    for (int k = 0; k < d->dirPageCount; k++) {
        uint8_t data[29];
        int len = 0;
        if (k == 0) {
            data[len++] = 0xAA;
            data[len++] = 0x00;
            data[len++] = 0x80;
            for (int i = 0; i < 4; i++)
                data[len++] = (uint8_t)(d->bitmap >> (8 * i));
        }
        for (int n = 0; n < (k == 0 ? 3 : 4) && e < d->count; n++, e++) {
            memcpy(data + len, &d->e[e], 7);
            len += 7;
        }
        data[len++] = (uint8_t)(k + 1 < d->dirPageCount ? d->dirPages[k + 1] : 0);
        writeUdp(b, d->dirPages[k], data, len);
    }
    return 0;
}

static int findEntry(Directory *d, const uint8_t *fentry)
{
    for (int i = 0; i < d->count; i++)
        if (memcmp(d->e[i].name, fentry, 4) == 0 && (d->e[i].ext & 0x7F) == (fentry[4] & 0x7F))
            return i;
    return -1;
}

static void removeEntry(Button *b, Directory *d, int idx)
{
    uint8_t data[29];
    int page = d->e[idx].start;
    for (int n = 0; n < d->e[idx].npages && page > 0 && page < usablePages(b); n++) {
        int len = readUdp(b, page, data);
        d->bitmap &= ~(1u << page);
        if (len < 1)
            break;
        page = data[len - 1];
    }
    memmove(&d->e[idx], &d->e[idx + 1], sizeof(DirEntry) * (size_t)(d->count - idx - 1));
    d->count--;
}

static int validName(const uint8_t *fentry)
{
    static const char valid[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!#$%&'-@^_`{}~ ";
    for (int i = 0; i < 4; i++)
        if (fentry[i] == 0 || strchr(valid, fentry[i]) == NULL)
            return 0;
    return 1;
}

static int newHandle(int button, int create, const uint8_t *fentry)
{
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (!handles[i].used) {
            handles[i].used = 1;
            handles[i].button = button;
            handles[i].create = create;
            handles[i].written = 0;
            memcpy(handles[i].name, fentry, 5);
            return i;
        }
    }
    return XHANDLE_NOT_AVAIL;
}

/* Opens the directory of the state buffer's current device. */
static int openDir(int h, uint8_t *state, int *bi, Directory *d)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    *bi = currentButton(s, state);
    if (*bi < 0)
        return XNO_DEVICE;
    return loadDir(&buttons[*bi], d);
}

short TMFormat(int h, uint8_t *state)
{
    Session *s = findSession(h);
    if (s == NULL)
        return XINVALID_SESSION;
    int bi = currentButton(s, state);
    if (bi < 0)
        return XNO_DEVICE;
    Button *b = &buttons[bi];
    Directory d;
    memset(&d, 0, sizeof(d));
    memset(b->mem, 0, (size_t)(usablePages(b) * PAGE));
    for (int i = 0; i < MAX_HANDLES; i++)
        if (handles[i].used && handles[i].button == bi)
            handles[i].used = 0;
    d.dirPages[0] = 0;
    d.dirPageCount = 1;
    return saveDir(b, &d) == 0 ? 1 : XOUT_OF_SPACE;
}

short TMCreateFile(int h, uint8_t *state, short *maxwrite, const uint8_t *fentry)
{
    int bi;
    Directory d;
    int r = openDir(h, state, &bi, &d);
    *maxwrite = 0;
    if (r < 0)
        return (short)r;
    if (!validName(fentry))
        return XBAD_FILENAME;
    if (findEntry(&d, fentry) >= 0)
        return XREPEAT_FILE;
    for (int i = 0; i < MAX_HANDLES; i++)
        if (handles[i].used && handles[i].create && handles[i].button == bi && memcmp(handles[i].name, fentry, 5) == 0)
            return XREPEAT_FILE;
    int pages = freePages(&buttons[bi], &d) - (dirPagesFor(d.count + 1) - d.dirPageCount);
    if (pages < 1)
        return XOUT_OF_SPACE;
    *maxwrite = (short)(pages * UDP_DATA);
    return (short)newHandle(bi, 1, fentry);
}

short TMOpenFile(int h, uint8_t *state, const uint8_t *fentry)
{
    int bi;
    Directory d;
    int r = openDir(h, state, &bi, &d);
    if (r < 0)
        return (short)r;
    if (findEntry(&d, fentry) < 0)
        return XFILE_NOT_FOUND;
    return (short)newHandle(bi, 0, fentry);
}

static FileHandle *getHandle(int h, uint8_t *state, short fh, Directory *d, int *err)
{
    int bi;
    int r = openDir(h, state, &bi, d);
    if (r < 0) {
        *err = r;
        return NULL;
    }
    if (fh < 0 || fh >= MAX_HANDLES || !handles[fh].used) {
        *err = XHANDLE_NOT_EXIST;
        return NULL;
    }
    if (handles[fh].button != bi) {
        *err = XHANDLE_NOT_USED;
        return NULL;
    }
    return &handles[fh];
}

short TMReadFile(int h, uint8_t *state, short fh, uint8_t *buf, short size)
{
    Directory d;
    int err = 0;
    FileHandle *f = getHandle(h, state, fh, &d, &err);
    if (f == NULL)
        return (short)err;
    if (f->create)
        return XFILE_WRITE_ONLY;
    Button *b = &buttons[f->button];
    int idx = findEntry(&d, f->name);
    if (idx < 0)
        return XFILE_NOT_FOUND;

    uint8_t data[29];
    int page = d.e[idx].start, total = 0;
    for (int n = 0; n < d.e[idx].npages && page > 0 && page < usablePages(b); n++) {
        int len = readUdp(b, page, data);
        if (len < 1)
            return XFILE_READ_ERR;
        if (total + len - 1 > size)
            return XBUFFER_TOO_SMALL;
        memcpy(buf + total, data, (size_t)(len - 1));
        total += len - 1;
        page = data[len - 1];
    }
    return (short)total;
}

short TMWriteFile(int h, uint8_t *state, short fh, const uint8_t *buf, short num)
{
    Directory d;
    int err = 0;
    FileHandle *f = getHandle(h, state, fh, &d, &err);
    if (f == NULL)
        return (short)err;
    if (!f->create)
        return XFILE_READ_ONLY;
    Button *b = &buttons[f->button];

    int idx = findEntry(&d, f->name);
    if (idx >= 0) {
        if (!f->written)
            return XREPEAT_FILE;
        removeEntry(b, &d, idx);
    }
    if (d.count >= MAX_DIR_ENTRIES)
        return XOUT_OF_SPACE;

    int npages = num <= 0 ? 1 : (num + UDP_DATA - 1) / UDP_DATA;
    int spare = freePages(b, &d) - (dirPagesFor(d.count + 1) - d.dirPageCount);
    if (npages > spare || npages > 255)
        return XOUT_OF_SPACE;

    int list[32];
    for (int i = 0; i < npages; i++)
        list[i] = allocPage(b, &d);
    for (int i = 0, done = 0; i < npages; i++) {
        uint8_t data[29];
        int n = num - done > UDP_DATA ? UDP_DATA : (num - done > 0 ? num - done : 0);
        memcpy(data, buf + done, (size_t)n);
        done += n;
        data[n] = (uint8_t)(i + 1 < npages ? list[i + 1] : 0);
        writeUdp(b, list[i], data, n + 1);
    }

    DirEntry *e = &d.e[d.count++];
    memcpy(e->name, f->name, 4);
    e->ext = f->name[4];
    e->start = (uint8_t)list[0];
    e->npages = (uint8_t)npages;
    int r = saveDir(b, &d);
    if (r < 0)
        return (short)r;
    f->written = 1;
    return num;
}

short TMCloseFile(int h, uint8_t *state, short fh)
{
    (void)state;
    if (findSession(h) == NULL)
        return XINVALID_SESSION;
    if (fh < 0 || fh >= MAX_HANDLES || !handles[fh].used)
        return XHANDLE_NOT_EXIST;
    handles[fh].used = 0;
    return 1;
}

short TMDeleteFile(int h, uint8_t *state, const uint8_t *fentry)
{
    int bi;
    Directory d;
    int r = openDir(h, state, &bi, &d);
    if (r < 0)
        return (short)r;
    int idx = findEntry(&d, fentry);
    if (idx < 0)
        return XFILE_NOT_FOUND;
    if (d.e[idx].ext & 0x80)
        return XCANT_DEL_READ_ONLY;
    removeEntry(&buttons[bi], &d, idx);
    r = saveDir(&buttons[bi], &d);
    return r < 0 ? (short)r : 1;
}

static short fileEntryAt(int h, uint8_t *state, uint8_t *fentry, int index)
{
    int bi;
    Directory d;
    int r = openDir(h, state, &bi, &d);
    if (r < 0)
        return (short)r;
    if (index >= d.count)
        return 0;
    memset(fentry, 0, 40);
    memcpy(fentry, &d.e[index], 7);
    fentry[7] = (uint8_t)(d.e[index].ext & 0x80 ? 1 : 0);
    state[ST_FILEIDX] = (uint8_t)index;
    return 1;
}

short TMFirstFile(int h, uint8_t *state, uint8_t *fentry)
{
    return fileEntryAt(h, state, fentry, 0);
}

short TMNextFile(int h, uint8_t *state, uint8_t *fentry)
{
    return fileEntryAt(h, state, fentry, state[ST_FILEIDX] + 1);
}
