/*
 * Declares a license check that returns true when a license is granted.
 */
namespace Siemens.MC.Drives.Common.StartdriveLicense

{
    public interface IStartdriveLicenseManager
    {
        bool GetLicense();
    }
}
