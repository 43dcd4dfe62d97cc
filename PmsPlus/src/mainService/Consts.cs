namespace PmsPlus.mainService
{
    public static class Consts
    {
        public const string LockIni = "lock.ini";
        public const string LockInfoSection = "lockinfo";
        public const string LockStoreDir = "LockReader";
        public const string ReadCard = "ReadCard"; // 读卡方法
        public const string MakeCard = "MakeCard";// 制卡方法
        public const string CancelCard = "CancelCard"; //销卡
        public const string MELREVIOReadLockCard = "ReadLockCard"; //读卡
        public const string MELREVIOMakeLockCard = "MakeLockCard"; //写卡
        public const string MELREVIOClearLockCard = "ClearLockCard";//销卡

        //下面为webservice接口地址
        //正式上线地址
         // Setting.ini [Setting] BaseURL, when set, points the program at another server.
         public static string BaseURL = SettingOr("BaseURL", "https://open.cloudservice.example/cc/");
           public static string GetTokenURL = BaseURL + "authorize/getToken";
           public static string PostLogURL = BaseURL + "hardwarePlusInfo/addPlusLog";
           public static string GetHotelLockSetInfoURL = BaseURL + "hardwarePlusInfo/lockSetInfo?registerCode=";
           public static string GetHotelInfoURL = BaseURL + "hardwarePlusInfo/hotelInfo?registerCode=";
           public static string GetHardWareInterfaceURL = BaseURL + "hardwarePlusInfo/hardWareInterface?interfaceName=";
        // Setting.ini [Setting] MqConfigURL: where MqListener gets the broker settings.
        public static string MqConfigURL = SettingOr("MqConfigURL", "http://files.pms-cloud.example/cloudpms_driver/mq_config.json");
        public static string UI_LockMatch = "门锁匹配";
        public static string AutoUpdateExe = "AppUpdate.exe";

        private static string SettingOr(string key, string defaultValue)
        {
            string value = new Comm.IniFile(System.AppDomain.CurrentDomain.BaseDirectory + "Setting.ini").IniReadValue("Setting", key);
            return value == "" ? defaultValue : value;
        }
    }
}
