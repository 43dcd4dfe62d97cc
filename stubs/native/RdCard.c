/* Stand-in for the reader library RdCard.dll (a device): UCommand1 0x41 opens the reader, 0x43
 * writes the card file's fields to wx.txt (UTF-8, one a line: name, sex, nation, birth date,
 * address, ID number, issuer, valid from, valid to), 0x44 writes the photo zp.bmp, both beside this
 * library; 0x42 closes. Success is 62171; with no card 0x43 answers 2 (no data received). */
#include "card.h"

int UCommand1(unsigned char *cmd, int *arg0, int *arg1, int *arg2)
{
    char path[512];
    card_t c;
    (void)arg0; (void)arg1; (void)arg2;
    self_dir(path, sizeof path);
    if (*cmd == 0x43) {
        if (!card_read(&c)) return 2;
        strcat(path, "wx.txt");
        FILE *fp = fopen(path, "w");
        if (!fp) return -8;
        for (int i = 0; i < TYPE; i++) fprintf(fp, "%s\n", c.f[i]);
        fclose(fp);
    } else if (*cmd == 0x44) {
        if (!card_read(&c)) return 2;
        strcat(path, "zp.bmp");
        write_photo(path);
    }
    return 62171;
}
