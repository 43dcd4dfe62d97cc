/*
 * Loads an assembly by file path and runs methods from it by reflection, keeping a parameter array
 * supplied at load time. As a MarshalByRefObject, it is used by reference across AppDomain
 * boundaries.
 */
using System;
using System.Reflection;

namespace PmsPlus
{
    public class RemoteLoader : MarshalByRefObject
    {
        private Assembly _assembly = null;
        private object[] _param;

        public void LoadAssembly(string assemblyFile, object[] param)
        {
            try
            {
                // The array reference is stored, not copied, so ExecuteMethod later passes this
                // same array to the target method.
                _param = param;
                _assembly = Assembly.LoadFrom(assemblyFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 获取指定的类型实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public T GetInstance<T>(string typeName) where T : class
        {
            // Returns null when nothing is loaded, the type name is unknown, or the created object
            // is not a T.
            if (_assembly == null) return null;
            Type type = _assembly.GetType(typeName);
            if (type == null) return null;
            return Activator.CreateInstance(type) as T;
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="methodName"></param>
        /// <param name="param"></param>
        public string ExecuteMethod(string typeName, string methodName, out object[] param)
        {
            string resultStr = null;
            // param returns the stored array itself, so values the target writes into it by
            // reference are visible to the caller. It is set even when the method returns early.
            param = _param;
            if (_assembly == null)
            {
                return resultStr;
            }
            Type type = _assembly.GetType(typeName);
            if (type == null) return resultStr;
            // A new instance is created on every call, whereas ProxyObject reuses one.
            object instance = Activator.CreateInstance(type);
            MethodInfo method = type.GetMethod(methodName);
            if (method != null)
            {
                // A null return value from the method yields null rather than throwing.
                resultStr = method.Invoke(instance, param)?.ToString();
            }

            return resultStr;
        }

    }
}
