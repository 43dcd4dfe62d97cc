using System;

namespace ReadCard
{
    /// <summary>
    /// Example: reads the card on the reader with one of the JSON reader libraries and prints what
    /// it returns. Usage: ReadCard.exe IdWelnoBex|IJinlun_new|IdSydeDor [port]
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string port = args.Length > 1 ? args[1] : "USB";
            switch (args.Length > 0 ? args[0] : "")
            {
                case "IdWelnoBex": Console.WriteLine(new IdWelnoBex.IDInterfaceInvoke().ReadCardId(port)); break;
                case "IJinlun_new": Console.WriteLine(new IJinlun_new.IDInterfaceInvoke().ReadCardId(port)); break;
                case "IdSydeDor": Console.WriteLine(new IdSydeDor.IDInterfaceInvoke().ReadCardId(port)); break;
                default: Console.WriteLine("usage: ReadCard.exe IdWelnoBex|IJinlun_new|IdSydeDor [port]"); break;
            }
        }
    }
}
