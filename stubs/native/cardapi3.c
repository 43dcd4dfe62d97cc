/* Stand-in for the reader library cardapi3.dll (a device): GetPersonMsgW fills PERSONINFOW (UTF-16)
 * from the card file of card.h and writes the photo to the path it gets; GetErrorTextW gives the
 * text of the last failure. Calls answer 0 on success. */
#include "card.h"
#include <uchar.h>

typedef struct {
    char16_t name[16], sex[2], nation[10], birthday[10], address[36], cardId[20], police[16],
        validStart[10], validEnd[10], sexCode[2], nationCode[4], appendMsg[36];
} PERSONINFOW;

static const char *last_error = "";

static void w(char16_t *dst, int chars, const char *text)
{
    size_t n = conv("UTF-16LE", text, (char *)dst, (chars - 1) * 2);
    dst[n / 2] = 0;
}

int OpenCardReader(int port, unsigned int flag, unsigned int baud) { (void)port; (void)flag; (void)baud; return 0; }
int CloseCardReader(void) { return 0; }

int GetPersonMsgW(PERSONINFOW *p, const char16_t *image)
{
    card_t c;
    char file[512], nation[4];
    size_t n = 0;
    if (!card_read(&c)) { last_error = "未放卡或卡片放置不正确"; return 1; }
    memset(p, 0, sizeof *p);
    w(p->name, 16, c.f[NAME]);
    w(p->sex, 2, c.f[SEX]);
    w(p->nation, 10, c.f[NATION]);
    w(p->birthday, 10, c.f[BIRTH]);
    w(p->address, 36, c.f[ADDRESS]);
    w(p->cardId, 20, c.f[IDNO]);
    w(p->police, 16, c.f[ISSUER]);
    w(p->validStart, 10, c.f[FROM]);
    w(p->validEnd, 10, c.f[TO]);
    w(p->sexCode, 2, strcmp(c.f[SEX], "女") == 0 ? "2" : "1");
    nation_code(c.f[NATION], nation);
    w(p->nationCode, 4, nation);
    for (; image[n] && n < sizeof file - 1; n++) file[n] = (char)image[n]; /* the path is ASCII */
    file[n] = 0;
    write_photo(file);
    return 0;
}

void GetErrorTextW(char16_t *buf, unsigned int len) { w(buf, (int)len, last_error); }
