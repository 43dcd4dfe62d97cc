/*
 * Lists the lock implementation sources, each with a fixed integer value.
 */
namespace PmsPlus.mainService
{
    public enum LockImplSource
    {
        ZZ = 0,
        MELREVIO = 1,
        YZG = 2,
        MELREVIO_2016 = 3
    }
}
