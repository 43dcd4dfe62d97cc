/* Stand-in for the reader library sdtapi.dll / Sdtapi.dll (a device), reading the card file of
 * card.h. ReadBaseMsg: the 192-byte GB2312 record, photo.bmp beside this library. ReadBaseInfos: the
 * fields as text (UTF-8, as Mono marshals), photo IdJingLun/photo.bmp under the current directory,
 * also under the literal name "<cwd>\IdJingLun\photo.bmp" that libgdiplus opens for the caller's
 * Windows path (Mono's file checks map '\' to '/', libgdiplus does not), with an empty
 * IdJingLun/photo.jpg for the check before the caller loads the JPEG that libgdiplus writes.
 * SDT_*: 159 card found, 144 selected and read, the 256-byte UTF-16LE record in the layout of the
 * card type (ID card, I: permanent residence permit, J: HK/Macao permit), 128 no card. */
#include "card.h"
#include <sys/stat.h>
#include <unistd.h>

int InitComm(int port) { (void)port; return 1; }
int CloseComm(void) { return 1; }
int Authenticate(void) { card_t c; return card_read(&c) ? 1 : 0; }
int Routon_BeepLED(int beep, int led, int duration) { (void)beep; (void)led; (void)duration; return 1; }
int Routon_RepeatRead(int repeat) { (void)repeat; return 1; }

static void gb(char *msg, int at, int len, const char *text) { conv("GB2312", text, msg + at, len); }

int ReadBaseMsg(char *msg, int *len)
{
    card_t c;
    char path[512];
    if (!card_read(&c)) return 0;
    memset(msg, 0, 192);
    gb(msg, 0, 31, c.f[NAME]);
    gb(msg, 31, 3, c.f[SEX]);
    gb(msg, 34, 10, c.f[NATION]);
    gb(msg, 44, 9, c.f[BIRTH]);
    gb(msg, 53, 71, c.f[ADDRESS]);
    gb(msg, 124, 19, c.f[IDNO]);
    gb(msg, 143, 31, c.f[ISSUER]);
    gb(msg, 174, 9, c.f[FROM]);
    gb(msg, 183, 9, c.f[TO]);
    *len = 192;
    self_dir(path, sizeof path);
    strcat(path, "photo.bmp");
    write_photo(path);
    return 1;
}

int ReadBaseInfos(char *name, char *gender, char *folk, char *birth, char *code, char *address,
                  char *agency, char *start, char *end)
{
    card_t c;
    if (!card_read(&c)) return 0;
    put_utf8(name, 31, c.f[NAME]);
    put_utf8(gender, 4, c.f[SEX]);
    put_utf8(folk, 10, c.f[NATION]);
    put_utf8(birth, 9, c.f[BIRTH]);
    put_utf8(code, 19, c.f[IDNO]);
    put_utf8(address, 71, c.f[ADDRESS]);
    put_utf8(agency, 31, c.f[ISSUER]);
    put_utf8(start, 9, c.f[FROM]);
    put_utf8(end, 9, c.f[TO]);
    char cwd[400], path[512];
    mkdir("IdJingLun", 0755);
    write_photo("IdJingLun/photo.bmp");
    fclose(fopen("IdJingLun/photo.jpg", "w"));
    if (getcwd(cwd, sizeof cwd)) {
        snprintf(path, sizeof path, "%s\\IdJingLun\\photo.bmp", cwd);
        write_photo(path);
    }
    return 1;
}

int SDT_StartFindIDCard(int port, unsigned char *mana, int open)
{
    card_t c;
    (void)port; (void)mana; (void)open;
    return card_read(&c) ? 159 : 128;
}

int SDT_SelectIDCard(int port, unsigned char *mana, int open) { (void)port; (void)mana; (void)open; return 144; }

/* One UTF-16LE field of `len` bytes, padded with spaces. */
static void u16(unsigned char *msg, int at, int len, const char *text)
{
    size_t n = conv("UTF-16LE", text, (char *)msg + at, len);
    for (; (int)n + 1 < len; n += 2) { msg[at + n] = ' '; msg[at + n + 1] = 0; }
}

int SDT_ReadBaseMsg(int port, unsigned char *ch, unsigned int *chlen, unsigned char *ph,
                    unsigned int *phlen, int open)
{
    card_t c;
    char nation[4];
    const char *sex;
    (void)port; (void)open;
    if (!card_read(&c)) return 128;
    sex = strcmp(c.f[SEX], "女") == 0 ? "2" : "1";
    memset(ch, 0, 256);
    if (c.f[TYPE][0] == 'I') {
        u16(ch, 0, 120, c.f[NAME]);
        u16(ch, 120, 2, sex);
        u16(ch, 122, 30, c.f[IDNO]);
        u16(ch, 152, 6, c.f[NATION]);
        conv("UTF-16LE", c.f[NAME], (char *)ch + 158, 30); /* padded with zero bytes */
        u16(ch, 188, 16, c.f[FROM]);
        u16(ch, 204, 16, c.f[TO]);
        u16(ch, 220, 16, c.f[BIRTH]);
        u16(ch, 236, 4, "01");
        u16(ch, 240, 8, "0000");
    } else {
        u16(ch, 0, 30, c.f[NAME]);
        u16(ch, 30, 2, sex);
        nation_code(c.f[NATION], nation);
        u16(ch, 32, 4, c.f[TYPE][0] == 'J' ? "  " : nation);
        u16(ch, 36, 16, c.f[BIRTH]);
        u16(ch, 52, 70, c.f[ADDRESS]);
        u16(ch, 122, 36, c.f[IDNO]);
        u16(ch, 158, 30, c.f[ISSUER]);
        u16(ch, 188, 16, c.f[FROM]);
        u16(ch, 204, 16, c.f[TO]);
        if (c.f[TYPE][0] == 'J') {
            u16(ch, 220, 18, c.f[IDNO]);
            u16(ch, 238, 4, "01");
        }
    }
    if (c.f[TYPE][0] == 'I' || c.f[TYPE][0] == 'J') ch[248] = (unsigned char)c.f[TYPE][0];
    *chlen = 256;
    memset(ph, 0, 1024);
    *phlen = 1024;
    return 144;
}
