/*
 * Pairs a Fleck WebSocket connection with a reply message string, so the two travel together as
 * one object.
 */
using Fleck;
using log4net;
using Newtonsoft.Json;
using PmsPlus.mainService;
using System.Windows;
using System.Timers;
using System.Windows.Controls;

using ICSharpCode.SharpZipLib.Zip;

using Newtonsoft.Json.Linq;

namespace PmsPlus
{
    class MySocket
    {

        public IWebSocketConnection socket;
        public string msg;//返回信息
        public MySocket(IWebSocketConnection sockettmp, string msg1)
        {

            socket = sockettmp;
            msg = msg1;


        }


    }
}
