/*
 * Guard helpers that throw when the given object is null; the reported name is always "e",
 * whatever the caller passed.
 */
using System;

namespace TorlaLor.Sys
{
    public static class ExceptionEx
    {
        public static void ThrowIfReferenceIsNull(object e)
        {
            if (e == null)
            {
                throw new NullReferenceException(nameof(e));
            }
        }

        public static void ThrowIfArgumentIsNull(object e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
        }
    }
}
