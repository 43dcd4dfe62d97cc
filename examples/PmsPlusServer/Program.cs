using System;

namespace PmsPlusTry
{
    /// <summary>
    /// Example: tries PMSPlus's server here, behind the licence check, through the start method that
    /// MainWindow calls once a registration code is stored (WPF does not run under Mono). Its folder
    /// holds PMSPlus.exe with Setting.ini, the plug-ins and the stand-ins, as PMSPlus's own does.
    /// </summary>
    class Program
    {
        static void Main()
        {
            PmsPlus.PmsPlusServer.Start();
            Console.WriteLine("PMSPlus server on ws://127.0.0.1:8899 (Enter ends it)");
            Console.ReadLine();
        }
    }
}
