/* Stand-in for the reader library termb.dll (a device): reads the card file of card.h and gives its
 * fields as GB2312 bytes; Read_Content writes the photo ZP.bmp in the current directory. */
#include "card.h"

static card_t card;
static int loaded;

int InitComm(int port) { (void)port; loaded = 0; return 1; }
int CloseComm(void) { return 1; }
int Authenticate(void) { return card_read(&card) ? 1 : 0; }

int Read_Content(int active)
{
    (void)active;
    loaded = card_read(&card);
    if (!loaded) return 0;
    write_photo("ZP.bmp");
    return 1;
}

static int field(int i, char *buf, int len) { return loaded ? (int)conv("GB2312", card.f[i], buf, len) : 0; }

int GetPeopleName(char *buf, int len) { return field(NAME, buf, len); }
int GetPeopleSex(char *buf, int len) { return field(SEX, buf, len); }
int GetPeopleNation(char *buf, int len) { return field(NATION, buf, len); }
int GetPeopleBirthday(char *buf, int len) { return field(BIRTH, buf, len); }
int GetPeopleAddress(char *buf, int len) { return field(ADDRESS, buf, len); }
int GetPeopleIDCode(char *buf, int len) { return field(IDNO, buf, len); }
int GetDepartment(char *buf, int len) { return field(ISSUER, buf, len); }
int GetStartDate(char *buf, int len) { return field(FROM, buf, len); }
int GetEndDate(char *buf, int len) { return field(TO, buf, len); }
