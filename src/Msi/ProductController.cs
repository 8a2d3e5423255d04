/*
 * Wraps three Windows Installer calls. One lists the product codes that share an upgrade code. One
 * installs a package after setting the installer's UI level. One removes a product by finding the
 * package cached for it and installing that with REMOVE=ALL. Each installer status is returned
 * cast to MsiReturnCodes and is not thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace InstallAssistant.Msi
{
  /// <summary>
  /// Finds, installs and removes Windows Installer products through the MSI API.
  /// </summary>
  public static class ProductController
  {
    public static IEnumerable<MsiProduct> FindRelatedMsiProducts(string upgradeCode)
    {
      // 39 characters fit a braced GUID product code (38) plus the terminating null that the
      // native call writes.
      StringBuilder productCode = new StringBuilder(39);
      // This is an iterator, so nothing runs until the caller enumerates it. Any status other than
      // Success ends the sequence quietly, whether it means no more items or an error.
      for (int index = 0; (MsiReturnCodes)NativeMethods.MsiEnumRelatedProducts(upgradeCode, 0, index, productCode) == MsiReturnCodes.Success; index++)
      {
        yield return new MsiProduct(productCode.ToString());
      }
    }

    public static MsiReturnCodes InstallMsiProduct(string packagePath, string arguments, UILevel uiLevel)
    {
      IntPtr window = IntPtr.Zero;
      // The UI level is set for the whole process, so it also applies to any later installer call,
      // including uninstalls.
      NativeMethods.MsiSetInternalUI((int)uiLevel, ref window);
      return (MsiReturnCodes)NativeMethods.MsiInstallProduct(packagePath, arguments);
    }

    public static MsiReturnCodes UninstallMsiProduct(string productCode)
    {
      int size = 512;
      StringBuilder localPackage = new StringBuilder(size);
      // size goes in as the buffer capacity and comes back as the length of the value.
      MsiReturnCodes result = (MsiReturnCodes)NativeMethods.MsiGetProductInfo(productCode, "LocalPackage", localPackage, ref size);
      if (result != MsiReturnCodes.Success)
      {
        return result;
      }

      return (MsiReturnCodes)NativeMethods.MsiInstallProduct(localPackage.ToString(), "REMOVE=ALL");
    }
  }
}
