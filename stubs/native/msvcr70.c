/* Stand-in for msvcr70.dll's _controlfp (the floating-point control word, which the services reset
 * after a lock call): keeps the word the caller sets and answers it. */
static unsigned int word = 0x9001F;

unsigned int _controlfp(unsigned int value, unsigned int mask)
{
    word = (word & ~mask) | (value & mask);
    return word;
}
