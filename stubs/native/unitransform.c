/* Stand-in for the UniTransform.dll debayer exports (UIT_Raw8ToBGR, UIT_Raw12ToBGR,
 * UIT_Raw16ToBGR). Each converts a raw Bayer frame to interleaved B, G, R pixels by bilinear
 * interpolation. The pattern is the colour of the top-left 2x2 cell:
 * 0 = RGGB, 1 = GBRG, 2 = GRBG, 3 = BGGR. Raw12 takes the camera's packed RAW12 (3 bytes per 2
 * pixels: P0[11:4], P1[3:0] << 4 | P0[3:0], P1[11:4]); Raw16 takes one little-endian 16-bit word
 * per pixel. Raw8 and Raw12 give 8 bits per channel, Raw16 gives 16 bits per channel.
 * Returns 0 on success, 1 for an unknown pattern. */
#include <stddef.h>
#include <stdint.h>

/* Colour at (x, y): 0 = red, 1 = green, 2 = blue. */
static int colour_at(unsigned pattern, unsigned x, unsigned y)
{
    static const int cells[4][4] = {
        { 0, 1, 1, 2 }, { 1, 2, 0, 1 }, { 1, 0, 2, 1 }, { 2, 1, 1, 0 }
    };
    return cells[pattern][(y & 1) * 2 + (x & 1)];
}

/* Sample i of the source: layout 0 = 8-bit, 1 = 16-bit words, 2 = packed 12-bit. */
static uint32_t sample(const void *src, int layout, size_t i)
{
    const uint8_t *p = (const uint8_t *)src + i / 2 * 3;
    if (layout == 0)
        return ((const uint8_t *)src)[i];
    if (layout == 1)
        return ((const uint16_t *)src)[i];
    return (i & 1) ? (uint32_t)(p[2] << 4 | p[1] >> 4) : (uint32_t)(p[0] << 4 | (p[1] & 0x0F));
}

/* Averages, for each colour, the samples of that colour in the 3x3 neighbourhood of (x, y),
 * clamped at the borders. */
static void interpolate(const void *src, int layout, unsigned w, unsigned h, unsigned pattern,
                        unsigned x, unsigned y, uint32_t rgb[3])
{
    uint32_t sum[3] = { 0, 0, 0 }, count[3] = { 0, 0, 0 };
    int dx, dy, c;
    int own = colour_at(pattern, x, y);
    for (dy = -1; dy <= 1; dy++)
        for (dx = -1; dx <= 1; dx++) {
            long sx = (long)x + dx, sy = (long)y + dy;
            if (sx < 0 || sy < 0 || sx >= (long)w || sy >= (long)h)
                continue;
            c = colour_at(pattern, (unsigned)sx, (unsigned)sy);
            /* The pixel's own colour is its own sample. */
            if (c == own && (dx != 0 || dy != 0))
                continue;
            sum[c] += sample(src, layout, (size_t)sy * w + sx);
            count[c]++;
        }
    for (c = 0; c < 3; c++)
        rgb[c] = count[c] ? (sum[c] + count[c] / 2) / count[c] : 0;
}

static uint32_t convert(void *dst, const void *src, unsigned w, unsigned h, unsigned pattern,
                        int layout, int shift, int wideOut)
{
    unsigned x, y;
    uint32_t rgb[3];
    if (pattern > 3)
        return 1;
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            size_t o = ((size_t)y * w + x) * 3;
            interpolate(src, layout, w, h, pattern, x, y, rgb);
            if (wideOut) {
                uint16_t *d = (uint16_t *)dst + o;
                d[0] = (uint16_t)rgb[2]; d[1] = (uint16_t)rgb[1]; d[2] = (uint16_t)rgb[0];
            } else {
                uint8_t *d = (uint8_t *)dst + o;
                d[0] = (uint8_t)(rgb[2] >> shift); d[1] = (uint8_t)(rgb[1] >> shift); d[2] = (uint8_t)(rgb[0] >> shift);
            }
        }
    return 0;
}

uint32_t UIT_Raw8ToBGR(void *dst, const void *src, uint32_t xSize, uint32_t ySize, uint32_t bayerPattern)
{
    return convert(dst, src, xSize, ySize, bayerPattern, 0, 0, 0);
}

uint32_t UIT_Raw12ToBGR(void *dst, const void *src, uint32_t xSize, uint32_t ySize, uint32_t bayerPattern)
{
    return convert(dst, src, xSize, ySize, bayerPattern, 2, 4, 0);
}

uint32_t UIT_Raw16ToBGR(void *dst, const void *src, uint32_t xSize, uint32_t ySize, uint32_t bayerPattern)
{
    return convert(dst, src, xSize, ySize, bayerPattern, 1, 0, 1);
}
