/*
 * Guard for required arguments: a null value throws ArgumentNullException carrying the given
 * parameter name, and anything else returns silently.
 */
using System;

namespace BKB.Utility.Assert
{
    /// <summary>
    /// 参数检查
    /// </summary>
    public class ArgumentAssert
    {
        public static void IsNotNull(object arg, string name)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
