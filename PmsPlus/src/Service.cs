/*
 * Base for request handlers, where each subclass turns a JSON request body into a ResponseInfo.
 * GetServiceInstance maps a request name to a fresh handler. readCard, makeCard and clearCard
 * choose between the MELREVIO handler and the default lock services based on PubCom.ImplSource,
 * while member card and identity card requests ignore it.
 */
namespace PmsPlus
{
    public abstract class Service
    {
        /// <summary>
        /// 收到客户端返回消息
        /// </summary>
        public abstract ResponseInfo OnTextFrame(string body);

        /// <summary>
        /// Text returned by loaders and drivers on success. Callers compare against it by equality,
        /// except InitData, which checks for it as a substring.
        /// </summary>
        public static string Success = "Success";

        /// <summary>
        /// Returns a new object on every call, so a handler's instance fields do not carry over
        /// between requests.
        /// </summary>
        public static Service GetServiceInstance(string requestPath)
        {
            switch (requestPath)
            {
                case "readCard":
                    // MELREVIO and MELREVIO_2016 share one handler, which is given the driver
                    // method name and the error code to report.
                    if (PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO || PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO_2016)
                    {
                        return new mainService.server.MELREVIOCurrencyLockCardWebSocketService("ReadLockCard", ErrorCodeConstant.READCARDERROR);
                    }
                    else
                    {
                        return new ReadCardWebSocketService();
                    }
                case "makeCard":
                    if (PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO || PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO_2016)
                    {
                        return new mainService.server.MELREVIOCurrencyLockCardWebSocketService("MakeLockCard", ErrorCodeConstant.MAKECARDERROR);
                    }
                    else
                    {
                        return new MakeCardWebSocketService();
                    }
                case "clearCard":
                    if (PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO || PubCom.ImplSource == PmsPlus.mainService.LockImplSource.MELREVIO_2016)
                    {
                        return new mainService.server.MELREVIOCurrencyLockCardWebSocketService("ClearLockCard", ErrorCodeConstant.CLEARCARDERROR);
                    }
                    else
                    {
                        return new ClearCardWebSocketService();
                    }
                case "makeMemberCard":
                    return new MakeMemberCardWebSocketService();
                case "readMemberCard":
                    return new ReadMemberCardWebSocketService();
                case "readIDCard":
                    return new ReadIDCardWebSocketService();
                // An unrecognised name returns null, which LockerAdapter.DoAction turns into
                // errcode 500.
                default:
                    return null;
            }
        }
    }
}
