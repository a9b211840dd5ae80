/// <summary>
/// This is the factory for the the implemented AcfLicense.
/// The purpose of this class is to create an instance of the Acf we need, so that the acf manager can call methods like InitAcf() or other methods from the interface.
/// In the calling of the constructor of the AcfLicense we provide version informations used for version checking later on.
/// This file is never changed during the whole Wizard lifetime.
/// </summary>

using Siemens.MC.Drives.Common.StartdriveLicense.Basics.Acf;
namespace Siemens.MC.Drives.Common.StartdriveLicense.Acf
{
    /// <summary>
    /// Concrete factory for this assembly. The scan in the base class finds AcfStartdriveLicense
    /// through its Acf attribute.
    /// </summary>
    public class AcfFactory : AcfFactoryBase
    {
        /// <summary>
        /// Creates the AcfLicense
        /// </summary>
        protected override AcfFactoryBase CreateFactory()
        {
            // Clone needs a fresh instance of the concrete type, which the base class cannot
            // create itself.
            return new AcfFactory();
        }
    }
}
