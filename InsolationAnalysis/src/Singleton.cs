#region Namespace
using System;
using System.Windows.Forms;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// Generic form of Singleton pattern
    /// </summary>
    /// <typeparam name="T">generic class</typeparam>
    class Singleton<T> where T : class, new()
    {
        // it is for lazy initialization
        private static T s_m_Instance = null;
        private static Object s_m_lockObj = new object();

        /// <summary>
        /// Double-checked lock: at most one instance per type T is created, on the first call, and
        /// it is never reset.
        /// </summary>
        public static T GetInstance()
        {
            if (s_m_Instance == null)
            {
                lock (s_m_lockObj)
                {
                    if (s_m_Instance == null)
                        s_m_Instance = new T();
                }
            }
            return s_m_Instance;
        }
    }
}
