/* Stand-in for the outside native codec ACPVoiceCompressionLib.dll that ZalraTia calls through P/Invoke
 * (InflateDeflate.AMRInflateDeflate). It holds the three entry points the code calls and hands the AMR-NB work
 * to Debian's libopencore-amrnb. Speech is raw 16-bit 8 kHz mono PCM; the bitstream is the AMR storage format
 * ("#!AMR\n", then one frame per 20 ms, each led by its frame header byte). Every entry point returns 0 on
 * success. Built by the Makefile beside it into bin/libACPVoiceCompressionLib.so, the name Mono resolves. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <opencore-amrnb/interf_enc.h>
#include <opencore-amrnb/interf_dec.h>

#define SAMPLES_PER_FRAME 160
#define MAX_FRAME_BYTES 32

static const char amr_magic[] = "#!AMR\n";
/* Frame bytes, header byte included, by frame type 0..15 (8 is SID, 15 is no data). */
static const int frame_bytes[16] = { 13, 14, 16, 18, 20, 21, 27, 32, 6, 1, 1, 1, 1, 1, 1, 1 };

/* Paths come marshalled as UTF-16 (CharSet.Unicode); the file system wants UTF-8. */
static char *utf16_to_utf8(const unsigned short *s)
{
    size_t n = 0, o = 0;
    char *r;
    if (s == NULL) return NULL;
    while (s[n]) n++;
    r = malloc(n * 3 + 1);
    if (r == NULL) return NULL;
    for (size_t i = 0; i < n; i++) {
        unsigned int c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r[o++] = (char)c;
        else if (c < 0x800) { r[o++] = 0xC0 | (c >> 6); r[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { r[o++] = 0xE0 | (c >> 12); r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        else { r[o++] = 0xF0 | (c >> 18); r[o++] = 0x80 | ((c >> 12) & 0x3F); r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
    }
    r[o] = 0;
    return r;
}

/* Decodes an AMR storage-format buffer into PCM bytes; returns 0 and the PCM length, or -1. */
static int decode(const unsigned char *in, int in_size, unsigned char *out, int out_size, int *out_length)
{
    void *dec;
    int pos = (int)sizeof(amr_magic) - 1, written = 0, rc = 0;

    if (in == NULL || out == NULL || in_size < pos || memcmp(in, amr_magic, pos) != 0) return -1;
    dec = Decoder_Interface_init();
    if (dec == NULL) return -1;
    while (pos < in_size) {
        int size = frame_bytes[(in[pos] >> 3) & 0x0F];
        if (pos + size > in_size || written + SAMPLES_PER_FRAME * 2 > out_size) { rc = -1; break; }
        Decoder_Interface_Decode(dec, in + pos, (short *)(out + written), 0);
        pos += size;
        written += SAMPLES_PER_FRAME * 2;
    }
    Decoder_Interface_exit(dec);
    if (out_length != NULL) *out_length = written;
    return rc;
}

/* Encodes PCM bytes in the given mode (0 MR475 .. 7 MR122) into AMR storage format; a last part frame is
 * padded with silence. Returns 0 and the bitstream length, or -1 when the output does not fit. */
int DeflateMain_MemoryInterface(int mode, const unsigned char *speech_stream, int speech_size,
                                unsigned char *bitstream_stream, int bitstream_size, int *bitstream_length)
{
    void *enc;
    short frame[SAMPLES_PER_FRAME];
    unsigned char packed[MAX_FRAME_BYTES + 32];
    int pos = 0, written = (int)sizeof(amr_magic) - 1, rc = 0;

    if (mode < 0 || mode > 7 || speech_stream == NULL || bitstream_stream == NULL || speech_size < 0
        || bitstream_size < written) return -1;
    enc = Encoder_Interface_init(0);
    if (enc == NULL) return -1;
    memcpy(bitstream_stream, amr_magic, written);
    while (pos < speech_size) {
        int chunk = speech_size - pos, size;
        if (chunk > (int)sizeof(frame)) chunk = sizeof(frame);
        memset(frame, 0, sizeof(frame));
        memcpy(frame, speech_stream + pos, chunk);
        size = Encoder_Interface_Encode(enc, (enum Mode)mode, frame, packed, 0);
        if (size <= 0 || written + size > bitstream_size) { rc = -1; break; }
        memcpy(bitstream_stream + written, packed, size);
        written += size;
        pos += chunk;
    }
    Encoder_Interface_exit(enc);
    if (bitstream_length != NULL) *bitstream_length = written;
    return rc;
}

int InflateMain_MemoryInterface(const unsigned char *bitstream_stream, int bitstream_size,
                                unsigned char *speech_stream, int speech_size, int *speech_stream_length)
{
    return decode(bitstream_stream, bitstream_size, speech_stream, speech_size, speech_stream_length);
}

/* Decodes an AMR file into a raw PCM file. */
int InflateMain_FileInterface(const unsigned short *bitstream_file, const unsigned short *speech_file)
{
    char *in_name = utf16_to_utf8(bitstream_file), *out_name = utf16_to_utf8(speech_file);
    unsigned char *in = NULL, *out = NULL;
    FILE *f = NULL;
    long in_size;
    int out_size, out_length = 0, rc = -1;

    if (in_name == NULL || out_name == NULL || (f = fopen(in_name, "rb")) == NULL) goto done;
    if (fseek(f, 0, SEEK_END) != 0 || (in_size = ftell(f)) < 0 || fseek(f, 0, SEEK_SET) != 0) goto done;
    /* The smallest frame (1 byte) still decodes to 320 PCM bytes. */
    out_size = (int)in_size * SAMPLES_PER_FRAME * 2;
    if ((in = malloc(in_size + 1)) == NULL || (out = malloc(out_size + 1)) == NULL) goto done;
    if (fread(in, 1, in_size, f) != (size_t)in_size) goto done;
    fclose(f);
    f = NULL;
    if (decode(in, (int)in_size, out, out_size, &out_length) != 0) goto done;
    if ((f = fopen(out_name, "wb")) == NULL) goto done;
    if (fwrite(out, 1, out_length, f) == (size_t)out_length) rc = 0;
done:
    if (f != NULL && fclose(f) != 0) rc = -1;
    free(in);
    free(out);
    free(in_name);
    free(out_name);
    return rc;
}
