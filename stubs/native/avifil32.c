/*
 * Stand-in for avifil32.dll (Video for Windows AVIFile), for Mono on Linux.
 * Only the functions VfwWrapper.AviWriter calls, with the entry names its declarations use.
 * Writes a real uncompressed AVI: RIFF 'AVI ' with hdrl (avih, one strl with strh/strf),
 * movi with one chunk per written frame, and idx1. Frames are appended as they come; the
 * counts, sizes and index are written when the last reference is released.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define AVIERR_MEMORY    ((int32_t)0x80044067)
#define AVIERR_FILEWRITE ((int32_t)0x8004406E)
#define AVIERR_FILEOPEN  ((int32_t)0x8004406F)
#define AVIIF_KEYFRAME   0x10
#define AVIF_HASINDEX    0x10

/* AVISTREAMINFOW, as the caller passes it. */
typedef struct {
    uint32_t fccType, fccHandler, dwFlags, dwCaps;
    uint16_t wPriority, wLanguage;
    uint32_t dwScale, dwRate, dwStart, dwLength, dwInitialFrames, dwSuggestedBufferSize;
    uint32_t dwQuality, dwSampleSize;
    int32_t left, top, right, bottom;
    uint32_t dwEditCount, dwFormatChangeCount;
    uint16_t szName[64];
} AVISTREAMINFOW;

typedef struct { uint32_t id, flags, offset, size; } IndexEntry;

/* One file with its single stream; both handles point here. */
typedef struct {
    FILE *fp;
    int refs;
    AVISTREAMINFOW info;
    unsigned char *format;
    int32_t formatSize;
    long moviPos;              /* offset of the 'movi' fourcc, 0 until the first frame */
    IndexEntry *index;
    uint32_t frames, capacity, maxChunk;
} AviFile;

static void put32(FILE *fp, uint32_t v)
{
    unsigned char b[4] = { v, v >> 8, v >> 16, v >> 24 };
    fwrite(b, 1, 4, fp);
}

static void put16(FILE *fp, uint16_t v)
{
    unsigned char b[2] = { v, v >> 8 };
    fwrite(b, 1, 2, fp);
}

static void putcc(FILE *fp, const char *cc) { fwrite(cc, 1, 4, fp); }

/* Writes RIFF and hdrl. Called with placeholders before the first frame and again with the
 * final counts when the file is closed; its size depends only on the format size. */
static void write_header(AviFile *f)
{
    uint32_t strf = (f->formatSize + 1) & ~1u;
    uint32_t strl = 4 + 8 + 56 + 8 + strf;
    uint32_t hdrl = 4 + 8 + 56 + 8 + strl;
    uint32_t usPerFrame = f->info.dwRate ? (uint32_t)(1000000.0 * f->info.dwScale / f->info.dwRate) : 0;
    long end;

    fseek(f->fp, 0, SEEK_END);
    end = ftell(f->fp);
    fseek(f->fp, 0, SEEK_SET);
    putcc(f->fp, "RIFF"); put32(f->fp, end > 8 ? (uint32_t)(end - 8) : 0); putcc(f->fp, "AVI ");
    putcc(f->fp, "LIST"); put32(f->fp, hdrl); putcc(f->fp, "hdrl");

    putcc(f->fp, "avih"); put32(f->fp, 56);
    put32(f->fp, usPerFrame);
    put32(f->fp, usPerFrame ? (uint32_t)(f->maxChunk * (1000000.0 / usPerFrame)) : 0);
    put32(f->fp, 0);
    put32(f->fp, AVIF_HASINDEX);
    put32(f->fp, f->frames);
    put32(f->fp, f->info.dwInitialFrames);
    put32(f->fp, 1);
    put32(f->fp, f->maxChunk);
    put32(f->fp, f->info.right - f->info.left);
    put32(f->fp, f->info.bottom - f->info.top);
    put32(f->fp, 0); put32(f->fp, 0); put32(f->fp, 0); put32(f->fp, 0);

    putcc(f->fp, "LIST"); put32(f->fp, strl); putcc(f->fp, "strl");
    putcc(f->fp, "strh"); put32(f->fp, 56);
    put32(f->fp, f->info.fccType);
    put32(f->fp, f->info.fccHandler);
    put32(f->fp, f->info.dwFlags);
    put16(f->fp, f->info.wPriority);
    put16(f->fp, f->info.wLanguage);
    put32(f->fp, f->info.dwInitialFrames);
    put32(f->fp, f->info.dwScale);
    put32(f->fp, f->info.dwRate);
    put32(f->fp, f->info.dwStart);
    put32(f->fp, f->frames);
    put32(f->fp, f->maxChunk);
    put32(f->fp, f->info.dwQuality);
    put32(f->fp, f->info.dwSampleSize);
    put16(f->fp, f->info.left); put16(f->fp, f->info.top);
    put16(f->fp, f->info.right); put16(f->fp, f->info.bottom);

    putcc(f->fp, "strf"); put32(f->fp, f->formatSize);
    fwrite(f->format, 1, f->formatSize, f->fp);
    if (strf != (uint32_t)f->formatSize)
        fputc(0, f->fp);
}

/* Writes the header placeholders and opens the movi list. */
static void begin_movi(AviFile *f)
{
    write_header(f);
    f->moviPos = ftell(f->fp) + 8;
    putcc(f->fp, "LIST"); put32(f->fp, 4); putcc(f->fp, "movi");
}

static void finish(AviFile *f)
{
    uint32_t i;
    long end;

    if (f->moviPos == 0)
        begin_movi(f);
    fseek(f->fp, 0, SEEK_END);
    end = ftell(f->fp);
    fseek(f->fp, f->moviPos - 4, SEEK_SET);
    put32(f->fp, (uint32_t)(end - f->moviPos));
    fseek(f->fp, 0, SEEK_END);

    putcc(f->fp, "idx1"); put32(f->fp, f->frames * 16);
    for (i = 0; i < f->frames; i++) {
        put32(f->fp, f->index[i].id);
        put32(f->fp, f->index[i].flags);
        put32(f->fp, f->index[i].offset);
        put32(f->fp, f->index[i].size);
    }
    write_header(f);
    fclose(f->fp);
    free(f->format);
    free(f->index);
    free(f);
}

static uint32_t release(AviFile *f)
{
    int refs = --f->refs;
    if (refs == 0)
        finish(f);
    return refs;
}

void AVIFileInit(void) { }

void AVIFileExit(void) { }

int32_t AVIFileOpenW(void **file, const uint16_t *path, uint32_t mode, void *handler)
{
    char name[4096];
    size_t n = 0;
    AviFile *f;

    /* UTF-16 to UTF-8; callers build Windows paths, so a backslash separates as '/' does. */
    for (; *path && n + 4 < sizeof(name); path++) {
        uint32_t c = *path == '\\' ? '/' : *path;
        if (c >= 0xD800 && c < 0xDC00 && path[1] >= 0xDC00 && path[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++path - 0xDC00);
        if (c < 0x80) {
            name[n++] = (char)c;
        } else if (c < 0x800) {
            name[n++] = (char)(0xC0 | c >> 6);
            name[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            name[n++] = (char)(0xE0 | c >> 12);
            name[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            name[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            name[n++] = (char)(0xF0 | c >> 18);
            name[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            name[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            name[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    name[n] = 0;

    *file = NULL;
    f = calloc(1, sizeof(AviFile));
    if (!f)
        return AVIERR_MEMORY;
    f->fp = fopen(name, "w+b");
    if (!f->fp) {
        free(f);
        return AVIERR_FILEOPEN;
    }
    f->refs = 1;
    *file = f;
    return 0;
}

int32_t AVIFileCreateStreamW(void *file, void **stream, const AVISTREAMINFOW *info)
{
    AviFile *f = file;
    f->info = *info;
    f->refs++;
    *stream = f;
    return 0;
}

int32_t AVIStreamSetFormat(void *stream, int32_t pos, const void *format, int32_t size)
{
    AviFile *f = stream;
    unsigned char *copy = malloc(size);
    if (!copy)
        return AVIERR_MEMORY;
    memcpy(copy, format, size);
    free(f->format);
    f->format = copy;
    f->formatSize = size;
    return 0;
}

int32_t AVIStreamWrite(void *stream, int32_t start, int32_t samples, const void *buffer, int32_t size,
                       uint32_t flags, int32_t *samplesWritten, int32_t *bytesWritten)
{
    AviFile *f = stream;
    IndexEntry *e;

    if (f->moviPos == 0)
        begin_movi(f);
    if (f->frames == f->capacity) {
        uint32_t capacity = f->capacity ? f->capacity * 2 : 256;
        IndexEntry *index = realloc(f->index, capacity * sizeof(IndexEntry));
        if (!index)
            return AVIERR_MEMORY;
        f->index = index;
        f->capacity = capacity;
    }
    fseek(f->fp, 0, SEEK_END);
    e = &f->index[f->frames];
    memcpy(&e->id, "00db", 4);
    e->flags = flags & AVIIF_KEYFRAME;
    e->offset = (uint32_t)(ftell(f->fp) - f->moviPos);
    e->size = size;
    fwrite(&e->id, 1, 4, f->fp);
    put32(f->fp, size);
    if (fwrite(buffer, 1, size, f->fp) != (size_t)size)
        return AVIERR_FILEWRITE;
    if (size & 1)
        fputc(0, f->fp);
    f->frames++;
    if ((uint32_t)size > f->maxChunk)
        f->maxChunk = size;
    if (samplesWritten)
        *samplesWritten = samples;
    if (bytesWritten)
        *bytesWritten = size;
    return 0;
}

uint32_t AVIStreamRelease(void *stream) { return release(stream); }

uint32_t AVIFileRelease(void *file) { return release(file); }
