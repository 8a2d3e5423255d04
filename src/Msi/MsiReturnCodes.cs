/*
 * Names the numeric Windows Installer and Win32 result codes so API return values can be compared
 * by name.
 */
namespace InstallAssistant.Msi
{
    public enum MsiReturnCodes
    {
        Success = 0,
        NotEnoughMemory = 8,
        InvalidParameter = 87,
        MoreData = 234,
        NoMoreItems = 259,
        InstallFailure = 1603,
        UnknownProduct = 1605,
        UnknownProperty = 1608,
        BadConfiguration = 1610,
        /// <summary>
        /// 3010 means success, pending a restart.
        /// </summary>
        RebootRequired = 3010
    }
}
