/*
 * Stand-in for msvfw32.dll (Video for Windows Video Compression Manager), for Mono on Linux.
 * Only the functions VfwWrapper.VideoCompressor reaches from its public calls. One compressor is
 * installed: "vidc" "SNST", a stand-in that accepts 24 and 32 bit RGB and keeps a small state per
 * open handle. Its configure and about dialogs, and the compressor choose dialog, show no window:
 * they answer as if the user had pressed OK. It compresses nothing (no ICSeqCompressFrame*).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define FCC(a, b, c, d) ((uint32_t)(a) | (uint32_t)(b) << 8 | (uint32_t)(c) << 16 | (uint32_t)(d) << 24)
#define FCC_VIDC FCC('v', 'i', 'd', 'c')
#define FCC_SNST FCC('S', 'N', 'S', 'T')

#define ICERR_OK           0
#define ICERR_UNSUPPORTED (-1)
#define ICERR_BADFORMAT   (-2)
#define ICERR_BADSIZE     (-7)

#define ICM_COMPRESS_QUERY 0x4006
#define ICM_GETSTATE       0x5000
#define ICM_SETSTATE       0x5001
#define ICM_CONFIGURE      0x500A
#define ICM_ABOUT          0x500B

#define ICMF_COMPVARS_VALID 1

/* ICINFO, as Win32.cs lays it out (Unicode). */
typedef struct {
    uint32_t dwSize, fccType, fccHandler, dwFlags, dwVersion, dwVersionICM;
    uint16_t szName[16], szDescription[128], szDriver[128];
} ICINFO;

typedef struct {
    int32_t biSize, biWidth, biHeight;
    int16_t biPlanes, biBitCount;
    int32_t biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
} BITMAPINFOHEADER;

/* COMPVARS, as Win32.cs lays it out. */
typedef struct {
    int32_t cbSize;
    uint32_t dwFlags;
    void *hic;
    uint32_t fccType, fccHandler;
    void *lpbiIn, *lpbiOut, *lpBitsOut, *lpBitsPrev;
    int32_t lFrame, lKey, lDataRate, lQ, lKeyCount;
    void *lpState;
    int32_t cbState;
} COMPVARS;

/* The state of one open handle: quality and key frame rate. */
typedef struct { int32_t quality, keyRate; } State;

typedef struct { State state; } Compressor;

static const State default_state = { 7500, 15 };

static void put_string(uint16_t *dst, const char *src)
{
    while ((*dst++ = (unsigned char)*src++) != 0)
        ;
}

static void fill_info(ICINFO *info)
{
    memset(info, 0, sizeof(ICINFO));
    info->dwSize = sizeof(ICINFO);
    info->fccType = FCC_VIDC;
    info->fccHandler = FCC_SNST;
    info->dwVersion = 1;
    info->dwVersionICM = 0x0104;
    put_string(info->szName, "SNST stand-in");
    put_string(info->szDescription, "SelviNex stand-in video compressor");
    put_string(info->szDriver, "libnativestubs.so");
}

/* Handlers compare without letter case, as the VCM does. */
static int is_installed(uint32_t fccType, uint32_t fccHandler)
{
    int i;
    if (fccType != FCC_VIDC)
        return 0;
    for (i = 0; i < 32; i += 8)
        if (toupper((fccHandler >> i) & 0xFF) != (int)((FCC_SNST >> i) & 0xFF))
            return 0;
    return 1;
}

static int32_t query_input(const BITMAPINFOHEADER *in)
{
    return in && in->biCompression == 0 && (in->biBitCount == 24 || in->biBitCount == 32)
        ? ICERR_OK : ICERR_BADFORMAT;
}

int32_t ICInfo(uint32_t fccType, uint32_t index, ICINFO *info)
{
    if ((fccType != FCC_VIDC && fccType != 0) || index != 0)
        return 0;
    fill_info(info);
    return 1;
}

void *ICOpen(uint32_t fccType, uint32_t fccHandler, uint32_t mode)
{
    Compressor *c;
    (void)mode;
    if (!is_installed(fccType, fccHandler) || !(c = malloc(sizeof(Compressor))))
        return NULL;
    c->state = default_state;
    return c;
}

int32_t ICClose(void *hic)
{
    free(hic);
    return ICERR_OK;
}

int32_t ICGetInfo(void *hic, ICINFO *info, int32_t size)
{
    ICINFO full;
    (void)hic;
    if (size > (int32_t)sizeof(ICINFO))
        size = sizeof(ICINFO);
    if (size <= 0)
        return 0;
    fill_info(&full);
    memcpy(info, &full, size);
    return size;
}

void *ICLocate(uint32_t fccType, uint32_t fccHandler, BITMAPINFOHEADER *in, BITMAPINFOHEADER *out, uint32_t mode)
{
    (void)out;
    if (query_input(in) != ICERR_OK)
        return NULL;
    return ICOpen(fccType, fccHandler, mode);
}

intptr_t ICSendMessage(void *hic, uint32_t msg, uintptr_t dw1, uintptr_t dw2)
{
    Compressor *c = hic;
    switch (msg) {
    case ICM_COMPRESS_QUERY:
        return query_input((const BITMAPINFOHEADER *)dw1);
    case ICM_GETSTATE:
        if (dw1 == 0)
            return sizeof(State);
        if (dw2 < sizeof(State))
            return ICERR_BADSIZE;
        memcpy((void *)dw1, &c->state, sizeof(State));
        return ICERR_OK;
    case ICM_SETSTATE:
        if (dw1 == 0) {
            c->state = default_state;
            return 0;
        }
        if (dw2 != sizeof(State))
            return ICERR_BADSIZE;
        memcpy(&c->state, (const void *)dw1, sizeof(State));
        return sizeof(State);
    case ICM_CONFIGURE:
    case ICM_ABOUT:
        /* The query (dw1 = -1) and the dialog itself, which shows nothing, both succeed. */
        return ICERR_OK;
    default:
        return ICERR_UNSUPPORTED;
    }
}

/* Chooses the one installed compressor, as if the user had picked it and pressed OK. */
int32_t ICCompressorChoose(void *hwnd, int32_t flags, BITMAPINFOHEADER *in, void *data, COMPVARS *pc,
    const uint16_t *title)
{
    void *hic = ICOpen(FCC_VIDC, FCC_SNST, 1);
    (void)hwnd; (void)flags; (void)in; (void)data; (void)title;
    if (!hic)
        return 0;
    if (pc->hic)
        ICClose(pc->hic);
    pc->hic = hic;
    pc->fccType = FCC_VIDC;
    pc->fccHandler = FCC_SNST;
    pc->dwFlags |= ICMF_COMPVARS_VALID;
    return 1;
}

void ICCompressorFree(COMPVARS *pc)
{
    if (pc->hic)
        ICClose(pc->hic);
    pc->hic = NULL;
}
