namespace PmsPlus
{
    public static class ErrorCodeConstant
    {
        /// <summary>
        /// 成功
        /// </summary>
        public static string OKCODE = "0";
        /// <summary>
        /// 成功
        /// </summary>
        public static string OKMSG = "ok";
        /// <summary>
        /// 初始化参数错误
        /// </summary>
        public static string INITPARAMERROR = "-1";
        /// <summary>
        /// 文件不存在
        /// </summary>
        public static string FILENOTEXIST = "40001";
        /// <summary>
        /// 初始化设备失败
        /// </summary>
        public static string INITDEVICERROR = "41001";
        /// <summary>
        /// 读卡操作失败
        /// </summary>
        public static string READCARDERROR = "41002";
        /// <summary>
        /// 制卡操作失败
        /// </summary>
        public static string MAKECARDERROR = "41003";
        /// <summary>
        /// 清卡操作失败
        /// </summary>
        public static string CLEARCARDERROR = "41004";
        /// <summary>
        /// 读会员卡操作失败
        /// </summary>
        public static string READMEMBERCARDERROR = "42001";
        /// <summary>
        /// 制会员卡操作失败
        /// </summary>
        public static string MAKEMEMBERCARDERROR = "42002";
        /// <summary>
        /// 不可识别的卡类型
        /// </summary>
        public static string UNDEFINEDCARDTYPE = "42003";
        /// <summary>
        /// 读取身份证信息操作失败
        /// </summary>
        public static string READIDCARDERROR = "43001";
    }
}
