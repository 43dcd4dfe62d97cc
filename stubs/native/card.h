/* Stand-in helpers shared by the ID-card reader stand-ins (termb, SynIDCardAPI, RdCard, sdtapi,
 * cardapi3): the card "lying on the reader" is a small UTF-8 text file, one field a line:
 * name, sex, nation, birth date (yyyyMMdd), address, ID number, issuer, valid from, valid to,
 * card type (empty: ID card, I: permanent residence permit, J: HK/Macao permit).
 * Its path is $PMS_CARD_FILE, else card.txt in the current directory. No file: no card. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { NAME, SEX, NATION, BIRTH, ADDRESS, IDNO, ISSUER, FROM, TO, TYPE, NFIELDS };
typedef struct { char f[NFIELDS][256]; } card_t;

static int card_read(card_t *c)
{
    const char *path = getenv("PMS_CARD_FILE");
    FILE *fp = fopen(path && *path ? path : "card.txt", "r");
    char line[256];
    memset(c, 0, sizeof *c);
    if (!fp) return 0;
    for (int i = 0; i < NFIELDS && fgets(line, sizeof line, fp); i++) {
        line[strcspn(line, "\r\n")] = 0;
        strcpy(c->f[i], line);
    }
    fclose(fp);
    return 1;
}

/* Converts UTF-8 text into `to` (e.g. "GB2312", "UTF-16LE"); returns the bytes written. */
static size_t conv(const char *to, const char *in, char *out, size_t outlen)
{
    iconv_t cd = iconv_open(to, "UTF-8");
    char *ip = (char *)in, *op = out;
    size_t il = strlen(in), ol = outlen;
    if (cd == (iconv_t)-1) return 0;
    iconv(cd, &ip, &il, &op, &ol);
    iconv_close(cd);
    return outlen - ol;
}

/* Copies UTF-8 text into a fixed NUL-terminated field without cutting a character. */
static void put_utf8(char *dst, size_t size, const char *src)
{
    size_t n = strlen(src);
    if (n >= size) {
        n = size - 1;
        while (n > 0 && (src[n] & 0xC0) == 0x80) n--;
    }
    memcpy(dst, src, n);
    dst[n] = 0;
}

static const char *nation_names[] = {
    "汉", "蒙古", "回", "藏", "维吾尔", "苗", "彝", "壮", "布依", "朝鲜", "满", "侗", "瑶", "白",
    "土家", "哈尼", "哈萨克", "傣", "黎", "傈僳", "佤", "畲", "高山", "拉祜", "水", "东乡", "纳西",
    "景颇", "柯尔克孜", "土", "达斡尔", "仫佬", "羌", "布朗", "撒拉", "毛南", "仡佬", "锡伯", "阿昌",
    "普米", "塔吉克", "怒", "乌孜别克", "俄罗斯", "鄂温克", "德昂", "保安", "裕固", "京", "塔塔尔",
    "独龙", "鄂伦春", "赫哲", "门巴", "珞巴", "基诺", "其他", "外国血统中国籍人士" };

/* The card's nation code ("01".."58"), as the chip stores it. */
static void nation_code(const char *name, char *out)
{
    int code = 57;
    for (int i = 0; i < 58; i++)
        if (strcmp(nation_names[i], name) == 0) code = i + 1;
    snprintf(out, 4, "%02d", code % 100);
}

/* Writes the holder's photo: a small 24-bit bitmap. */
static void write_photo(const char *path)
{
    unsigned char h[54] = { 'B', 'M', 70, 0, 0, 0, 0, 0, 0, 0, 54, 0, 0, 0, 40, 0, 0, 0, 2, 0, 0, 0,
                            2, 0, 0, 0, 1, 0, 24, 0, 0, 0, 0, 0, 16, 0, 0, 0 };
    unsigned char px[16] = { 0, 0, 255, 0, 255, 0, 0, 0, 255, 0, 0, 255, 255, 255, 0, 0 };
    FILE *fp = fopen(path, "wb");
    if (!fp) return;
    fwrite(h, 1, sizeof h, fp);
    fwrite(px, 1, sizeof px, fp);
    fclose(fp);
}

/* The folder this library was loaded from, with a trailing '/'. */
static void self_dir(char *out, size_t size)
{
    Dl_info info;
    dladdr((void *)self_dir, &info);
    snprintf(out, size, "%s", info.dli_fname);
    char *slash = strrchr(out, '/');
    if (slash) slash[1] = 0; else strcpy(out, "./");
}
