using System;

namespace Tests
{
    /// <summary>
    /// Runs test code in an AppDomain whose base is the test output folder, as a program's own domain
    /// is: the test host's domain has the host's folder as its base.
    /// </summary>
    public static class InDomain
    {
        static AppDomain domain;

        public static void Run(CrossAppDomainDelegate action)
        {
            if (domain == null)
            {
                var setup = new AppDomainSetup { ApplicationBase = typeof(InDomain).Assembly.Location.Replace("Tests.dll", "") };
                domain = AppDomain.CreateDomain("tests", null, setup);
            }
            domain.DoCallBack(action);
        }
    }
}
