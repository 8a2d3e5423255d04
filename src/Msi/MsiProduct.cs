/*
 * Holds details of an installed Windows Installer product. The product-code constructor fills each
 * property through MsiGetProductInfo and throws if any lookup fails. The six-argument constructor
 * only stores the values it is given.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace InstallAssistant.Msi
{
  public class MsiProduct
  {
    /// <summary>
    /// Every field starts as an empty string, so an instance from the parameterless constructor
    /// returns empty strings rather than null.
    /// </summary>
    private string _versionString = string.Empty;
    private string _installLocation = string.Empty;
    private string _installedProductName = string.Empty;
    private string _publisherName = string.Empty;
    private string _installDate = string.Empty;
    private string _productCode = string.Empty;

    public string VersionString
    {
      get { return _versionString; }
      set { _versionString = value; }
    }

    public string InstallLocation
    {
      get { return _installLocation; }
      set { _installLocation = value; }
    }

    public string InstalledProductName
    {
      get { return _installedProductName; }
      set { _installedProductName = value; }
    }

    public string PublisherName
    {
      get { return _publisherName; }
      set { _publisherName = value; }
    }

    public string InstallDate
    {
      get { return _installDate; }
      set { _installDate = value; }
    }

    public string ProductCode
    {
      get { return _productCode; }
      set { _productCode = value; }
    }

    public MsiProduct() { }

    /// <summary>
    /// ProductCode must be assigned first, because each GetMsiProductProperty call reads it. The
    /// Publisher property fills PublisherName.
    /// </summary>
    public MsiProduct(string productCode)
    {
      ProductCode = productCode;
      VersionString = GetMsiProductProperty("VersionString");
      InstallDate = GetMsiProductProperty("InstallDate");
      InstallLocation= GetMsiProductProperty("InstallLocation"); 
      InstalledProductName = GetMsiProductProperty("InstalledProductName");
      PublisherName = GetMsiProductProperty("Publisher");
    }

    public MsiProduct(string versionString, string installLocation, string installedProductName, string publisherName, string installDate, string productCode)
    {
      _versionString = versionString;
      _installLocation = installLocation;
      _installedProductName = installedProductName;
      _publisherName = publisherName;
      _installDate = installDate;
      _productCode = productCode;
    }

    /// <summary>
    /// The buffer holds 512 characters. A longer value makes MsiGetProductInfo return a code other
    /// than Success, so this method throws instead of truncating.
    /// </summary>
    private string GetMsiProductProperty(string property)
    {
      const int MAX_SIZE = 512;
      int dataSize = MAX_SIZE;
      StringBuilder data = new StringBuilder(MAX_SIZE);
      MsiReturnCodes ret = (MsiReturnCodes)NativeMethods.MsiGetProductInfo(ProductCode, property, data, ref dataSize);

      if (ret == MsiReturnCodes.Success) 
        return data.ToString();

      // The MSI return code becomes the exception's ErrorCode, so callers can tell failure causes
      // apart.
      throw new ExternalException("The property " + property + " for the product could not be retrieved", Convert.ToInt32(ret));
    }
  }
}
