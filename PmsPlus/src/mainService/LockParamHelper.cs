/*
 * Overlays lock parameters from a lock.ini file next to the application onto a caller's table of
 * request values. Each lockinfo key with a non-empty value replaces or adds the matching table
 * entry, so the file takes precedence over the request. Empty or absent file values leave the
 * request's own entry alone. A final lookup in the pms-lock section maps the request's RoomNumber
 * to a LockNum. The table is changed in place and nothing is returned; the lock card service calls
 * this after parsing and null-checking its JSON input and before choosing which lock DLL to load.
 */
using Comm;
using log4net;
using System;
using System.Collections;
using System.IO;

namespace PmsPlus.mainService
{
    /// <summary>
    /// Holds only the static merge method; the logger is the sole class-level state.
    /// </summary>
    public class LockParamHelper
    {
        /// <summary>
        /// Shared by every call; the merge writes the first eight lockinfo values to it whether or
        /// not they were applied.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(LockParamHelper));

        /// <summary>
        /// Mutates hashtable in place. With a default Hashtable comparer keys are case-sensitive,
        /// so a request key spelled differently from the names below, such as lockType, stays
        /// beside the ini value instead of being replaced. A null hashtable only throws once
        /// lock.ini exists and a key in it has a value.
        /// </summary>
        public static void SupplementLockParamFromLockIni(Hashtable hashtable)
        {
            // The file is looked up in the application base directory rather than the working
            // directory, so it is found however the process was started.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lock.ini");
            // Without the file the table comes back exactly as received, and nothing is logged.
            if (!File.Exists(path))
                return;

            // One reader serves every lookup below; each IniReadValue call takes a section name
            // and a key name.
            var iniFile = new IniFile(path);

            // Every entry below follows the same pattern: read the key from lockinfo and write it
            // into the table only when it is neither null nor empty. For example, LockType=5 in
            // the file and LockType=3 in the request leave "5" in the table, while a blank
            // LockType= line keeps "3".
            String lockUnlock = iniFile.IniReadValue("lockinfo", "LockUnlock");
            if (!string.IsNullOrEmpty(lockUnlock))
            {
                // Both branches end with the key mapped to the ini value. Add runs only when the
                // key is absent, so it cannot throw on a duplicate here.
                if (hashtable.ContainsKey("LockUnlock"))
                {
                    hashtable["LockUnlock"] = lockUnlock;
                }
                else
                {
                    hashtable.Add("LockUnlock", lockUnlock);
                }
            }
            // Logged even when empty, so an empty entry in the log means the request's own value,
            // if any, was kept.
            log.Info("lockUnlock:" + lockUnlock);
            String lockType = iniFile.IniReadValue("lockinfo", "LockType");
            if (!string.IsNullOrEmpty(lockType))
            {
                if (hashtable.ContainsKey("LockType"))
                {
                    hashtable["LockType"] = lockType;
                }
                else
                {
                    hashtable.Add("LockType", lockType);
                }
            }
            log.Info("lockType:" + lockType);
            String lockCode = iniFile.IniReadValue("lockinfo", "LockCode");
            if (!string.IsNullOrEmpty(lockCode))
            {
                if (hashtable.ContainsKey("LockCode"))
                {
                    hashtable["LockCode"] = lockCode;
                }
                else
                {
                    hashtable.Add("LockCode", lockCode);
                }
            }
            log.Info("lockCode:" + lockCode);
            String lockRoomSeriaNo = iniFile.IniReadValue("lockinfo", "LockRoomSeriaNo");
            if (!string.IsNullOrEmpty(lockRoomSeriaNo))
            {
                if (hashtable.ContainsKey("LockRoomSeriaNo"))
                {
                    hashtable["LockRoomSeriaNo"] = lockRoomSeriaNo;
                }
                else
                {
                    hashtable.Add("LockRoomSeriaNo", lockRoomSeriaNo);
                }
            }
            log.Info("lockRoomSeriaNo:" + lockRoomSeriaNo);
            String lockRoomSequentialNo = iniFile.IniReadValue("lockinfo", "LockRoomSequentialNo");
            if (!string.IsNullOrEmpty(lockRoomSequentialNo))
            {
                if (hashtable.ContainsKey("LockRoomSequentialNo"))
                {
                    hashtable["LockRoomSequentialNo"] = lockRoomSequentialNo;
                }
                else
                {
                    hashtable.Add("LockRoomSequentialNo", lockRoomSequentialNo);
                }
            }
            log.Info("lockRoomSequentialNo:" + lockRoomSequentialNo);
            String lockCardNum = iniFile.IniReadValue("lockinfo", "LockCardNum");
            if (!string.IsNullOrEmpty(lockCardNum))
            {
                if (hashtable.ContainsKey("LockCardNum"))
                {
                    hashtable["LockCardNum"] = lockCardNum;
                }
                else
                {
                    hashtable.Add("LockCardNum", lockCardNum);
                }
            }
            log.Info("lockCardNum:" + lockCardNum);
            String lockBuild = iniFile.IniReadValue("lockinfo", "LockBuild");
            if (!string.IsNullOrEmpty(lockBuild))
            {
                if (hashtable.ContainsKey("LockBuild"))
                {
                    hashtable["LockBuild"] = lockBuild;
                }
                else
                {
                    hashtable.Add("LockBuild", lockBuild);
                }
            }
            log.Info("lockBuild:" + lockBuild);

            String lockFloor = iniFile.IniReadValue("lockinfo", "LockFloor");
            if (!string.IsNullOrEmpty(lockFloor))
            {
                if (hashtable.ContainsKey("LockFloor"))
                {
                    hashtable["LockFloor"] = lockFloor;
                }
                else
                {
                    hashtable.Add("LockFloor", lockFloor);
                }
            }
            log.Info("lockFloor:" + lockFloor);

            // From LockCom onward, values are merged by the same rule but are not logged.
            String lockCom = iniFile.IniReadValue("lockinfo", "LockCom");
            if (!string.IsNullOrEmpty(lockCom))
            {
                if (hashtable.ContainsKey("LockCom"))
                {
                    hashtable["LockCom"] = lockCom;
                }
                else
                {
                    hashtable.Add("LockCom", lockCom);
                }
            }

            // LockInfo is copied as one raw string; nothing here splits or interprets it.
            String lockInfo = iniFile.IniReadValue("lockinfo", "LockInfo");
            if (!string.IsNullOrEmpty(lockInfo))
            {
                if (hashtable.ContainsKey("LockInfo"))
                {
                    hashtable["LockInfo"] = lockInfo;
                }
                else
                {
                    hashtable.Add("LockInfo", lockInfo);
                }
            }

            // LockParam1 to LockParam12 are twelve separate keys, each with its own block; a
            // further parameter would need another block like these.
            String lockParam1 = iniFile.IniReadValue("lockinfo", "LockParam1");
            if (!string.IsNullOrEmpty(lockParam1))
            {
                if (hashtable.ContainsKey("LockParam1"))
                {
                    hashtable["LockParam1"] = lockParam1;
                }
                else
                {
                    hashtable.Add("LockParam1", lockParam1);
                }
            }

            String lockParam2 = iniFile.IniReadValue("lockinfo", "LockParam2");
            if (!string.IsNullOrEmpty(lockParam2))
            {
                if (hashtable.ContainsKey("LockParam2"))
                {
                    hashtable["LockParam2"] = lockParam2;
                }
                else
                {
                    hashtable.Add("LockParam2", lockParam2);
                }
            }

            String lockParam3 = iniFile.IniReadValue("lockinfo", "LockParam3");
            if (!string.IsNullOrEmpty(lockParam3))
            {
                if (hashtable.ContainsKey("LockParam3"))
                {
                    hashtable["LockParam3"] = lockParam3;
                }
                else
                {
                    hashtable.Add("LockParam3", lockParam3);
                }
            }

            String lockParam4 = iniFile.IniReadValue("lockinfo", "LockParam4");
            if (!string.IsNullOrEmpty(lockParam4))
            {
                if (hashtable.ContainsKey("LockParam4"))
                {
                    hashtable["LockParam4"] = lockParam4;
                }
                else
                {
                    hashtable.Add("LockParam4", lockParam4);
                }
            }

            String lockParam5 = iniFile.IniReadValue("lockinfo", "LockParam5");
            if (!string.IsNullOrEmpty(lockParam5))
            {
                if (hashtable.ContainsKey("LockParam5"))
                {
                    hashtable["LockParam5"] = lockParam5;
                }
                else
                {
                    hashtable.Add("LockParam5", lockParam5);
                }
            }

            String lockParam6 = iniFile.IniReadValue("lockinfo", "LockParam6");
            if (!string.IsNullOrEmpty(lockParam6))
            {
                if (hashtable.ContainsKey("LockParam6"))
                {
                    hashtable["LockParam6"] = lockParam6;
                }
                else
                {
                    hashtable.Add("LockParam6", lockParam6);
                }
            }

            String lockParam7 = iniFile.IniReadValue("lockinfo", "LockParam7");
            if (!string.IsNullOrEmpty(lockParam7))
            {
                if (hashtable.ContainsKey("LockParam7"))
                {
                    hashtable["LockParam7"] = lockParam7;
                }
                else
                {
                    hashtable.Add("LockParam7", lockParam7);
                }
            }

            String lockParam8 = iniFile.IniReadValue("lockinfo", "LockParam8");
            if (!string.IsNullOrEmpty(lockParam8))
            {
                if (hashtable.ContainsKey("LockParam8"))
                {
                    hashtable["LockParam8"] = lockParam8;
                }
                else
                {
                    hashtable.Add("LockParam8", lockParam8);
                }
            }

            String lockParam9 = iniFile.IniReadValue("lockinfo", "LockParam9");
            if (!string.IsNullOrEmpty(lockParam9))
            {
                if (hashtable.ContainsKey("LockParam9"))
                {
                    hashtable["LockParam9"] = lockParam9;
                }
                else
                {
                    hashtable.Add("LockParam9", lockParam9);
                }
            }

            String lockParam10 = iniFile.IniReadValue("lockinfo", "LockParam10");
            if (!string.IsNullOrEmpty(lockParam10))
            {
                if (hashtable.ContainsKey("LockParam10"))
                {
                    hashtable["LockParam10"] = lockParam10;
                }
                else
                {
                    hashtable.Add("LockParam10", lockParam10);
                }
            }

            String lockParam11 = iniFile.IniReadValue("lockinfo", "LockParam11");
            if (!string.IsNullOrEmpty(lockParam11))
            {
                if (hashtable.ContainsKey("LockParam11"))
                {
                    hashtable["LockParam11"] = lockParam11;
                }
                else
                {
                    hashtable.Add("LockParam11", lockParam11);
                }
            }

            String lockParam12 = iniFile.IniReadValue("lockinfo", "LockParam12");
            if (!string.IsNullOrEmpty(lockParam12))
            {
                if (hashtable.ContainsKey("LockParam12"))
                {
                    hashtable["LockParam12"] = lockParam12;
                }
                else
                {
                    hashtable.Add("LockParam12", lockParam12);
                }
            }

            // RoomCode, MakeCardNum, IsIdCard and the begin and end time keys pass through as raw
            // strings, exactly as written in the file, with no parsing or range check.
            String roomCode = iniFile.IniReadValue("lockinfo", "RoomCode");
            if (!string.IsNullOrEmpty(roomCode))
            {
                if (hashtable.ContainsKey("RoomCode"))
                {
                    hashtable["RoomCode"] = roomCode;
                }
                else
                {
                    hashtable.Add("RoomCode", roomCode);
                }
            }

            String makeCardNum = iniFile.IniReadValue("lockinfo", "MakeCardNum");
            if (!string.IsNullOrEmpty(makeCardNum))
            {
                if (hashtable.ContainsKey("MakeCardNum"))
                {
                    hashtable["MakeCardNum"] = makeCardNum;
                }
                else
                {
                    hashtable.Add("MakeCardNum", makeCardNum);
                }
            }

            String isIdCard = iniFile.IniReadValue("lockinfo", "IsIdCard");
            if (!string.IsNullOrEmpty(isIdCard))
            {
                if (hashtable.ContainsKey("IsIdCard"))
                {
                    hashtable["IsIdCard"] = isIdCard;
                }
                else
                {
                    hashtable.Add("IsIdCard", isIdCard);
                }
            }

            String lockBeginTime = iniFile.IniReadValue("lockinfo", "LockBeginTime");
            if (!string.IsNullOrEmpty(lockBeginTime))
            {
                if (hashtable.ContainsKey("LockBeginTime"))
                {
                    hashtable["LockBeginTime"] = lockBeginTime;
                }
                else
                {
                    hashtable.Add("LockBeginTime", lockBeginTime);
                }
            }

            String lockEndTime = iniFile.IniReadValue("lockinfo", "LockEndTime");
            if (!string.IsNullOrEmpty(lockEndTime))
            {
                if (hashtable.ContainsKey("LockEndTime"))
                {
                    hashtable["LockEndTime"] = lockEndTime;
                }
                else
                {
                    hashtable.Add("LockEndTime", lockEndTime);
                }
            }

            // The ini key is CanIdCard but the table key is canIdCard with a lowercase c. A
            // request entry named CanIdCard is therefore neither replaced here nor given this
            // value, and readers must use the lowercase spelling.
            String canIdCard = iniFile.IniReadValue("lockinfo", "CanIdCard");
            if (!string.IsNullOrEmpty(canIdCard))
            {
                if (hashtable.ContainsKey("canIdCard"))
                {
                    hashtable["canIdCard"] = canIdCard;
                }
                else
                {
                    hashtable.Add("canIdCard", canIdCard);
                }
            }

            // GroupCode, HdCode and HotelCode follow the same override rule as the keys above.
            String groupCode = iniFile.IniReadValue("lockinfo", "GroupCode");
            if (!string.IsNullOrEmpty(groupCode))
            {
                if (hashtable.ContainsKey("GroupCode"))
                {
                    hashtable["GroupCode"] = groupCode;
                }
                else
                {
                    hashtable.Add("GroupCode", groupCode);
                }
            }

            String hdCode = iniFile.IniReadValue("lockinfo", "HdCode");
            if (!string.IsNullOrEmpty(hdCode))
            {
                if (hashtable.ContainsKey("HdCode"))
                {
                    hashtable["HdCode"] = hdCode;
                }
                else
                {
                    hashtable.Add("HdCode", hdCode);
                }
            }

            String hotelCode = iniFile.IniReadValue("lockinfo", "HotelCode");
            if (!string.IsNullOrEmpty(hotelCode))
            {
                if (hashtable.ContainsKey("HotelCode"))
                {
                    hashtable["HotelCode"] = hotelCode;
                }
                else
                {
                    hashtable.Add("HotelCode", hotelCode);
                }
            }

            //房间对应锁号
            if (hashtable.ContainsKey("RoomNumber"))
            {
                String lockNum = iniFile.IniReadValue("pms-lock", hashtable["RoomNumber"].ToString());
                if (!string.IsNullOrEmpty(lockNum))
                {
                    // The request's LockNum is overwritten only when the map has an entry for this
                    // room; otherwise the request's value, or its absence, stands.
                    if (hashtable.ContainsKey("LockNum"))
                    {
                        hashtable["LockNum"] = lockNum;
                    }
                    else
                    {
                        hashtable.Add("LockNum", lockNum);
                    }
                }
            }
        }
    }
}
