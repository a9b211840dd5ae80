using Siemens.Automation.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics.Actions;
using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Siemens.MC.Drives.Common.StartdriveLicense.Basics.Acf;

namespace Siemens.MC.Drives.Common.StartdriveLicense.Acf
{
    /// <summary>
    /// This is the ACF example as a transitional ACF, only meta data exists, but no specific functionality.
    /// Only the basic ACF methods are implemented.
    /// The attribute is used to register the meta-data (acf name id, DLC version handling).
    /// </summary>
    [Acf("AcfStartdriveLicense", 11, 0, 0, 0)]
    public class AcfStartdriveLicense : AcfSingletonBase
    {
        /// <summary>
        /// Constructor for the AcfStartdriveLicense
        /// </summary>
        /// <param name="acfInfo">Meta informations for current acf</param>
        public AcfStartdriveLicense(IAcfInfo acfInfo) :
            base(acfInfo)
        {
        }

        /// <summary>
        /// This method registers callbacks at the BaseActions DLC in order to give WinCC access to necessary methods.
        /// </summary>
        /// <param name="mgr">pointer to the acf manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // common ACF initialization code
            if (mgr == null)
            {
                // Without a manager there is no ConfigObject, so no callback is registered.
                return;
            }

            // save the ConfigObject for the ACF manager
            ConfigObject = mgr.ConfigObject;

            // use standard methods for register and unregister
            ConfigObject.BaseActions.RegisterMethod(s_GenericMethodNameGetGrantedLicense,
                                                    CallBack_GetGrantedLicense);
        }

        /// <summary>
        /// This method invalidates the Acf (obsolete) instance of Collab.
        /// </summary>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            PrepareRemove();
            // The callback name must match the one registered in InitAcf. ConfigObject is null
            // here if InitAcf returned early.
            ConfigObject.BaseActions.UnregisterMethod(s_GenericMethodNameGetGrantedLicense);
        }

        /// <summary>
        /// Dummy method to be invoke during build DeviceTree
        /// </summary>
        /// <param name="data">Data of the devices for which the device structure is build</param>
        private void CallBack_GetGrantedLicense(IMethodData data)
        {
            // The callback's return value is the bool from the license check, so true only when
            // the license is granted.
            data.ReturnValue = LicenseValidation();

        }

        ///<Summary> License validation are performed through this method </Summary>
        private bool LicenseValidation()
        {
            // The manager DLC is loaded again on every check. The "as" cast yields null if the
            // loaded type does not implement IStartdriveLicenseManager.
            startdriveLicenseManager = HwcnBasicsFacade.WorkingContext.DlcManager.Load(StartdriveLicenseManagerDlc) as IStartdriveLicenseManager;

            return startdriveLicenseManager.GetLicense();
        }

        /// <summary>
        /// Name under which the check is registered with BaseActions. Callers look it up by this
        /// exact string.
        /// </summary>
        private const string s_GenericMethodNameGetGrantedLicense = "GetGrantedLicense";

        // Variables

        /// <summary>
        /// Gets and sets a reference to the config object.
        /// </summary>
        private IConfigBase ConfigObject { get; set; }

        /// <summary>
        /// Full type name of the license manager class, used as its DLC name.
        /// </summary>
        private const string StartdriveLicenseManagerDlc = "Siemens.MC.Drives.Common.StartdriveLicense.LicenseManager.StartdriveLicenseManager";

        private IStartdriveLicenseManager startdriveLicenseManager;
    }
}
