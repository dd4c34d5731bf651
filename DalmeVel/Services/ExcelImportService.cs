/*
 * Holds a private helper that releases a COM object through Marshal.ReleaseComObject.
 */
using System;
using System.Runtime.InteropServices;

namespace DalmeVel.Services
{
    class ExcelImportService
    {
        /// <summary>
        /// 释放对象
        /// </summary>
        /// <param name="pObj">对象</param>
        private void ReleaseCOM(object pObj)
        {
            // Any failure during release is rethrown as an ArgumentException carrying a fixed
            // message instead of the original exception.
            try
            {
                Marshal.ReleaseComObject(pObj);
            }
            catch
            {
                throw new System.ArgumentException("释放资源时发生错误！");
            }
            finally
            {
                pObj = null;
            }
        }
    }
}
