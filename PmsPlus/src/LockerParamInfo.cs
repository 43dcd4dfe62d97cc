/*
 * Plain bag of string properties whose names match the lock parameter keys. The card services read
 * LockInterfaceCode from a Hashtable with this key to build the LockReader DLL path.
 */
namespace PmsPlus
{
    public class LockerParamInfo
    {
        /// <summary>
        /// Used as both folder and file name: a value of L1 maps to LockReader\L1\L1.dll under the
        /// application base.
        /// </summary>
        public string LockInterfaceCode { get; set; }

        public string LockUnlock { get; set; }

        public string LockCardNum { get; set; }

        public string LockBuild { get; set; }

        public string LockFloor { get; set; }

        public string LockNum { get; set; }

        public string LockCom { get; set; }

        public string LockInfo { get; set; }

        public string LockBeginTime { get; set; }

        public string LockEndTime { get; set; }

        public string LockType { get; set; }

        public string LockRoomSerialNo { get; set; }

        public string LockRoomSequentialNo { get; set; }

        public string LockCardNo { get; set; }

        public string LockSerialNo { get; set; }

        public string LockSequentialNo { get; set; }

        /// <summary>
        /// LockParam1 through LockParam15 are untyped string slots whose meaning is not fixed by
        /// this class.
        /// </summary>
        public string LockParam1 { get; set; }

        public string LockParam2 { get; set; }

        public string LockParam3 { get; set; }

        public string LockParam4 { get; set; }

        public string LockParam5 { get; set; }

        public string LockParam6 { get; set; }

        public string LockParam7 { get; set; }

        public string LockParam8 { get; set; }

        public string LockParam9 { get; set; }

        public string LockParam10 { get; set; }

        public string LockParam11 { get; set; }

        public string LockParam12 { get; set; }

        public string LockParam13 { get; set; }

        public string LockParam14 { get; set; }

        public string LockParam15 { get; set; }
    }
}
