/*
 * P/Invoke declarations for msi.dll functions and kernel32 CloseHandle. Each returns a uint status
 * in which zero means success. Functions that fill a StringBuilder take its capacity in len and
 * return the written length there.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace InstallAssistant.Msi
{
  internal class NativeMethods
  {
    /// <summary>
    /// reserved must be 0. Callers step index up from 0 until the no-more-items code. product
    /// receives a 38-character product code GUID, so it needs room for 39 characters.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiEnumRelatedProducts(string upgradeCode, int reserved, int index, [Out] StringBuilder product);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiGetProductInfo(string productCode, string property, [Out] StringBuilder valueBuf, ref int len);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiInstallProduct(string packagePath, string commandLine);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiGetComponentPath(string productCode, string componentCode, [Out] StringBuilder valueBuf, ref int len);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiSetInternalUI(Int32 UILevel, ref IntPtr handle);

    /// <summary>
    /// openMode is an IntPtr because msi.dll accepts either a predefined open mode or a pointer to
    /// an output path.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiOpenDatabase(string path, IntPtr openMode, out IntPtr database);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiDatabaseOpenView(IntPtr database, string query, out IntPtr view);

    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiViewExecute(IntPtr view, IntPtr parameters);

    /// <summary>
    /// MsiViewExecute must be called on the view first. The no-more-items code signals the end of
    /// the rows.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiViewFetch(IntPtr view, out IntPtr record);

    /// <summary>
    /// Data fields in a record are numbered from 1.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static internal extern uint MsiRecordGetString(IntPtr record, uint field, StringBuilder value, ref Int32 bufferSize);

    [DllImport("kernel32", CharSet=CharSet.Auto, SetLastError=true)]
    static internal extern uint CloseHandle(IntPtr handleObject);

  }
}
