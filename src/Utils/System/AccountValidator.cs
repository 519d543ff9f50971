using System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Utils.System
{
    /// <summary>
    /// Checks whether an account may be used on this computer.
    /// </summary>
    public static class AccountValidator
    {
        /// <summary>
        /// Business accounts are not allowed under Windows 98/ME; every other combination is.
        /// </summary>
        public static bool IsAccountAllowedUnderCurrentWindowds(AccountInfo accountInfo)
        {
            return Environment.OSVersion.Platform != PlatformID.Win32Windows || !IsBusinessProfile(accountInfo.userProfile);
        }

        private static bool IsBusinessProfile(UserProfileTypes profile)
        {
            return profile == UserProfileTypes.BusinessUser || profile == UserProfileTypes.BusinessClient
                || profile == UserProfileTypes.AdvancedClient || profile == UserProfileTypes.SBS;
        }
    }
}
