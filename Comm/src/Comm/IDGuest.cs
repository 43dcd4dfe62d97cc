namespace Comm
{
    /// <summary>
    /// Holds one guest's details; sex is 1 for male and 2 for female, per the field note.
    /// </summary>
    public class IDGuest
    {
        //姓名
        public string name;
        //性别 1男 2女
        public int sex;
        //证件号
        public string certNo;
        //地址
        public string address;
        //生日
        public string birthday;
        //民族
        public string nation;
        //照片
        public byte[] photo;
    }
}
