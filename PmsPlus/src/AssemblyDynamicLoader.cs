using System;
using System.IO;

namespace PmsPlus
{
    /// <summary>
    /// 在独立的应用程序域中加载接口程序集（RemoteLoader），用完卸载
    /// </summary>
    public class AssemblyDynamicLoader
    {
        private AppDomain appDomain;
        private RemoteLoader remoteLoader;

        /// <summary>
        /// 新建与程序同一基目录的应用程序域，并在其中加载接口文件
        /// </summary>
        public void LoadAssembly(string assemblyFile, object[] param)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string assemblyDir = assemblyFile.Substring(0, assemblyFile.LastIndexOfAny(new[] { '\\', '/' }));
            AppDomainSetup setup = new AppDomainSetup
            {
                ApplicationBase = baseDir,
                // 接口文件所在目录，供其依赖的程序集使用
                PrivateBinPath = assemblyDir.Substring(baseDir.Length).Replace('\\', Path.DirectorySeparatorChar)
            };
            appDomain = AppDomain.CreateDomain("RemoteLoader" + Guid.NewGuid(), null, setup);
            remoteLoader = (RemoteLoader)appDomain.CreateInstanceFromAndUnwrap(typeof(RemoteLoader).Assembly.Location, typeof(RemoteLoader).FullName);
            remoteLoader.LoadAssembly(assemblyFile, param);
        }

        public string ExecuteMethod(string typeName, string methodName, out object[] param)
        {
            return remoteLoader.ExecuteMethod(typeName, methodName, out param);
        }

        public void Unload()
        {
            if (appDomain != null)
            {
                AppDomain.Unload(appDomain);
                appDomain = null;
                remoteLoader = null;
            }
        }
    }
}
