/* Stand-in for the reader library SynIDCardAPI.dll (a device): Syn_ReadMsg fills the IDCardData
 * struct from the card file of card.h (text as the caller's marshaller reads it: UTF-8 under Mono)
 * and writes the photo SynZP.bmp in the current directory. Every call answers 0 on success. */
#include "card.h"
#include <unistd.h>

typedef struct {
    char Name[32], Sex[6], Nation[20], Born[22], Address[72], IDCardNo[38], GrantDept[32],
        UserLifeBegin[22], UserLifeEnd[22], reserved[38], PhotoFileName[255];
} IDCardData;

static int born_type;

void Syn_SetBornType(int type) { born_type = type; }
int Syn_OpenPort(int port) { (void)port; return 0; }
int Syn_ClosePort(int port) { (void)port; return 0; }
int Syn_SetMaxRFByte(int port, unsigned char max, int open) { (void)port; (void)max; (void)open; return 0; }
int Syn_ResetSAM(int port, int open) { (void)port; (void)open; return 0; }

int Syn_StartFindIDCard(int port, unsigned char *mana, int open)
{
    card_t c;
    (void)port; (void)mana; (void)open;
    return card_read(&c) ? 0 : -1;
}

int Syn_SelectIDCard(int port, unsigned char *mana, int open) { (void)port; (void)mana; (void)open; return 0; }

/* Born type 1 gives yyyy-MM-dd; any other the card's yyyyMMdd. */
int Syn_ReadMsg(int port, int open, IDCardData *d)
{
    card_t c;
    char born[22], cwd[200];
    (void)port; (void)open;
    if (!card_read(&c)) return -1;
    memset(d, 0, sizeof *d);
    if (born_type == 1 && strlen(c.f[BIRTH]) >= 8)
        snprintf(born, sizeof born, "%.4s-%.2s-%.2s", c.f[BIRTH], c.f[BIRTH] + 4, c.f[BIRTH] + 6);
    else
        snprintf(born, sizeof born, "%s", c.f[BIRTH]);
    put_utf8(d->Name, sizeof d->Name, c.f[NAME]);
    put_utf8(d->Sex, sizeof d->Sex, c.f[SEX]);
    put_utf8(d->Nation, sizeof d->Nation, c.f[NATION]);
    put_utf8(d->Born, sizeof d->Born, born);
    put_utf8(d->Address, sizeof d->Address, c.f[ADDRESS]);
    put_utf8(d->IDCardNo, sizeof d->IDCardNo, c.f[IDNO]);
    put_utf8(d->GrantDept, sizeof d->GrantDept, c.f[ISSUER]);
    put_utf8(d->UserLifeBegin, sizeof d->UserLifeBegin, c.f[FROM]);
    put_utf8(d->UserLifeEnd, sizeof d->UserLifeEnd, c.f[TO]);
    if (getcwd(cwd, sizeof cwd)) {
        snprintf(d->PhotoFileName, sizeof d->PhotoFileName, "%s/SynZP.bmp", cwd);
        write_photo(d->PhotoFileName);
    }
    return 0;
}
