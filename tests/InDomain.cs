using System;

namespace Tests
{
    /// <summary>
    /// Runs test code in an AppDomain whose base is the test output folder, as a program's own domain
    /// is (the test host's domain has the host's folder as its base), with PMSPlus started there
    /// before any test code is compiled (Consts reads its settings when first compiled against).
    /// </summary>
    public static class InDomain
    {
        static AppDomain domain;

        /// <summary>Runs action in the domain, where AppDomain.CurrentDomain.GetData("arg") gives arg.</summary>
        public static void Run(CrossAppDomainDelegate action, object arg = null)
        {
            if (domain == null)
            {
                string location = typeof(InDomain).Assembly.Location;
                var setup = new AppDomainSetup { ApplicationBase = location.Replace("Tests.dll", ""), ConfigurationFile = location + ".config" };
                domain = AppDomain.CreateDomain("tests", null, setup);
            }
            domain.SetData("action", action);
            domain.SetData("arg", arg);
            domain.DoCallBack(Invoke);
            var error = (string)domain.GetData("error");
            domain.SetData("error", null);
            if (error != null) throw new Exception(error);
        }

        /// <summary>In the domain: runs the action; a failure goes back as text (xunit's exceptions do not cross domains).</summary>
        private static void Invoke()
        {
            try
            {
                Pms.Start();
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("action"))();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("error", e.ToString());
            }
        }
    }
}
