/*
 * Single entry point that maps an action name to a new service, runs it on the request text and
 * returns the response as JSON; unknown actions yield errcode 500.
 */
namespace PmsPlus
{
    public class LockerAdapter
    {
        public static string DoAction(string actionType, string _params)
        {
            Service service = Service.GetServiceInstance(actionType);
            ResponseInfo response;
            if (service != null)
            {
                response = service.OnTextFrame(_params);
            }
            else
            {
                response = new ResponseInfo("500", "操作类型错误", null);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(response);
        }
    }
}
