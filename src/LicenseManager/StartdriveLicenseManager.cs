using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Licensing;
using Siemens.Automation.CommonServices.ReleaseManagement;
namespace Siemens.MC.Drives.Common.StartdriveLicense.LicenseManager
{
    /// <summary>
    /// This class is the interface for refactored Runtime/Basics/LicenseManager dlc(Siemens.Automation.Basics.LicenseManager) implemented by Basics team.
    /// Each Dlc can get or validate a license grant status. Event base license rights can be fetched at it there
    /// </summary>
    public class StartdriveLicenseManager : IDlc, IStartdriveLicenseManager
    {
        /// <summary>
        /// The current working context
        /// Set by the startup code, for example at AttachAllDlcs(...)
        /// or by IDLC.Attach(IWorkingContext workingContext)
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Handle to the Siemens.Automation.Basics.LicenseManager dlc
        /// </summary>
        private ILicenseManager m_LicManager;

        /// <summary>
        /// Handle to the Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService dlc
        /// </summary>
        private IProjectCompatibilityService m_CompatibilityService;

        /// <summary>
        /// variable  for current running Startdrive version
        /// </summary>
        private int m_RunningSdrVersion;

        /// <summary>
        /// variable for checking if trial license check is to be done
        /// </summary>
        private bool m_IsTrialCheckToBeDone;

        /// <summary>
        /// variable for tracking currently running culture info
        /// </summary>
        private CultureInfo m_CultureInfo;

        /// <summary>
        /// variable for tracking current project version
        /// </summary>
        private System.Version m_ProjectVersion;

        /// <summary>
        /// variable for dll name of LicenseManager
        /// </summary>
        public const string LicenseManagerDlc = "Siemens.Automation.Basics.LicenseManager";

        /// <summary>
        /// variable for dll name of CompatibilityService
        /// </summary>
        private const string CompatibilityServiceDlc = "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService";

        /// <summary>
        /// Module id and name prefix for the advanced-edition license. The prefix is only used to
        /// build the product text shown in the missing-license feedback.
        /// </summary>
        private const string LicenseModuleId = "SNSDPR";
        private const string LicenseNamePrefix = "Startdrive Advanced";

        /// <summary>
        /// Determines if the dlc can be detached, TRUE if yes, FALSE if no.
        /// Basics team says that generally for all library dlcs we say TRUE.
        /// </summary>
        public PreDetachResults CanUnload
        {
            // Unloading is always allowed because this component holds only cached handles and
            // per-attach flags.
            get { return PreDetachResults.UnloadConfirmed; }
        }

        /// <summary>
        /// Returns the type of the class
        /// </summary>
        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        /// <summary>
        /// Attach method for our dlc.
        /// In this method we initialize our class variables which are needed to accomplish our tasks
        /// based on user input or hardware configuration in the user space.
        /// Note that this method is called on when the dlc is attached first time.
        /// Additionally this method exists to satisfy the interface IDLC so that potential future dlc that
        /// are getting attach at runtime in the same way are allowed to.
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns>boolean variable indicating the success of attach method</returns>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // A null context is refused so that the lazy DLC loads in the properties below always
            // have a DlcManager to use.
            if (workingContext == null)
            {
                return false;
            }

            // On a first start we need to check for trial
            m_IsTrialCheckToBeDone = true;
            // Each attach re-arms the trial offer, so the first GetLicense call after attaching
            // shows the grant dialog.
            m_WorkingContext = workingContext;

            return true;
        }

        /// <summary>
        /// Detach method for our dlc.
        /// Basically acts as the counterpart of Attach(...).
        /// Note that this method is called on when the dlc is detached only,
        /// for example at AttachAllDlc(...)
        /// </summary>
        void IDlc.Detach()
        {
            // Detaching
            m_IsTrialCheckToBeDone = false;
            // Clearing the context means a later GetLicense would fail on the lazy loads until the
            // component is attached again.
            m_WorkingContext = null;
        }

        /// <summary>
        /// Returns the current set working context
        /// Gets the current working context
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get { return this.m_WorkingContext; }
        }

        /// <summary>
        /// Post Attach method for our dlc.
        /// We still don't need to do anything special for post attaching for our component, so no Code is implemented in this method.
        /// Note that this method is called only when the dlc is attached at first time.
        /// This method is called after all dlcs are attached.
        /// </summary>
        public void PostAttach()
        {
            // No need for post attach code in our component
            return;
        }

        /// <summary>
        /// PreDetach method for our dlc.
        /// We still don't need to do anything special for pre detaching for our component, so no Code is implemented in this method.
        /// Basically acts as the counterpart of PostAttach(...)
        /// Note that this method is called only when the dlc is detached at first time.
        /// This method is called before all dlcs are detached.
        /// </summary>
        public void PreDetach()
        {
            // No need for pre detach code in our component
            return;
        }

        /// <summary>
        /// Since the DLC does not have an IConfigBase it will not work with callback
        /// </summary>
        /// <param name="workingContext"> workingContext</param>
        /// <returns></returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Cloning is not supported, so callers always receive null.
            return null;
        }

        /// <summary>
        /// Get Property function for loading LicenseManagerDlc
        /// </summary>
        private ILicenseManager LicenseManager
        {
            // if m_LicManager is null loads the Siemens.Automation.Basics.LicenseManager Dlc
            get { return m_LicManager ?? (m_LicManager = (ILicenseManager)m_WorkingContext.DlcManager.Load(LicenseManagerDlc, true)); }
        }

        /// <summary>
        /// Get Property function for loading CompatibilityServiceDlc
        /// </summary>
        private IProjectCompatibilityService CompatibilityService
        {
            // if m_CompatibilityService is null loads the Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService Dlc
            get
            {
                // The "as" cast leaves this null if the loaded DLC has a different type. Callers
                // therefore read ProjectVersion through "?." and treat null as "no project
                // version".
                return m_CompatibilityService ??
                        (m_CompatibilityService = m_WorkingContext.DlcManager.Load(CompatibilityServiceDlc, true) as IProjectCompatibilityService);
            }
        }

        /// <summary>
        /// Verification of license
        /// </summary>
        /// <returns>
        /// TRUE = License available
        /// FALSE = License not available or no ALM installed
        /// </returns>
        bool IStartdriveLicenseManager.GetLicense()
        {
            // Initializing all member variables
            InitializeMemberVariables();

            // Get the trial/license state
            LicenseResult ret = Search();

            // Only a granted result returns true. In the AlmNotInstalled case, Search has already
            // shown its own feedback, so no second dialog is opened here.
            switch (ret)
            {
                case LicenseResult.AlmNotInstalled:

                    System.Diagnostics.Debug.WriteLine(" no License could be granted -> Aborting ");
                    return false;

                case LicenseResult.LicenseIsGranted:

                    System.Diagnostics.Debug.WriteLine(" License could be granted -> Continuing ");
                    return true;

                // Unknown results are treated as a missing license, so the user still sees the
                // missing-license feedback.
                case LicenseResult.LicenseIsMissing:
                default:
                    // Handle IsLicenseSatisfied =false
                    string productVersion = GetMissingProductVersion();

                    // Opens License Feedback dialog
                    LicenseManager.ShowMissingLicenseFeedback(productVersion);
                    System.Diagnostics.Debug.WriteLine(" License could not be granted -> Aborting.  ");
                    return false;
            }
        }

        /// <summary>
        /// Method for setting the enum used for Search method.
        /// </summary>
        /// <returns> ENUM variable indicating the result of Search Method  </returns>
        private LicenseResult Search()
        {
            // Setting license grant mode as specified in user input
            LicenseGrantModes licenseGrantMode = m_IsTrialCheckToBeDone ? LicenseGrantModes.DisplayDialog :
                                                                          LicenseGrantModes.Silent;

            // A grantMethod of 0 together with a zero feedback code is the only combination this
            // class treats as granted.
            byte grantMethod; // will be filled by the referenced parameter of GrantLicense()
            int feedbackCode = LicenseManager.GrantLicense(m_CultureInfo, LicenseModuleId,
                                                       m_RunningSdrVersion.ToString(),
                                                       string.Empty,
                                                       string.Empty,
                                                       string.Empty,
                                                       null,
                                                       licenseGrantMode,
                                                       out grantMethod);

            // The trial dialog is offered at most once per attach, whatever the outcome. Later
            // checks run silently until the next Attach.
            m_IsTrialCheckToBeDone = false;

            // A zero feedbackCode means the call itself succeeded. The result then depends only on
            // grantMethod.
            if (feedbackCode == 0 && grantMethod == 0)
            {
                return LicenseResult.LicenseIsGranted;
            }
            else if (feedbackCode == 0)
            {
                // The call succeeded but grantMethod was non-zero, so the license is reported as
                // missing.
                return LicenseResult.LicenseIsMissing;
            }

            // LicenseManager might be not installed, show Feedback
            LicenseManager.ShowLicenseFeedback(GetMissingProductVersion(), feedbackCode);

            // A non-zero feedbackCode is shown to the user above and then reported as
            // AlmNotInstalled.
            return LicenseResult.AlmNotInstalled;
        }

        /// <summary>
        /// Method for initializing member variables before the license check
        /// </summary>
        private void InitializeMemberVariables()
        {
            // Get current Language
            m_CultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;

            // Get the project version
            m_ProjectVersion = CompatibilityService?.ProjectVersion;

            // The culture and version are refreshed on every check, so switching projects is
            // picked up. With no project version this becomes 0.
            m_RunningSdrVersion = ConvertVersionToFourDigit(m_ProjectVersion);
        }

        /// <summary>
        /// Get the product name with version
        /// </summary>
        /// <returns> projectversion String. EmptyString if project version is null  </returns>
        private string GetMissingProductVersion()
        {
            System.Version projectVersion = CompatibilityService?.ProjectVersion;

            // With no project version, the feedback text is empty.
            if (projectVersion == null) return string.Empty;

            // A zero minor version is dropped from the text. For example, 17.0 gives "Startdrive
            // Advanced V17" and 16.1 gives "Startdrive Advanced V16.1".
            if (projectVersion.Minor != 0)
            {
                return string.Format("{0} V{1}.{2}", LicenseNamePrefix, projectVersion.Major, projectVersion.Minor);
            }

            return string.Format("{0} V{1}", LicenseNamePrefix, projectVersion.Major);
        }

        /// <summary>
        /// Returns Four digit Number by concatenating Major and Minor Version Numbers  of version versions.
        /// <param name="version"> version with already parsed version numbers of version version.</param>
        /// </summary>
        /// <returns> a four digit Number  </returns>
        private int ConvertVersionToFourDigit(System.Version version)
        {
            // A null version maps to 0, which is then passed to GrantLicense as "0".
            if (version == null)
                return 0;

            int versionAsNumber;

            string versionMinor = version.Minor.ToString();

            // The minor version is padded to two digits so that major and minor concatenate. For
            // example, 16.1 gives 1601 and 17.0 gives 1700. A minor version of 100 or more gives
            // more than four digits.
            if (versionMinor.Length == 1)
                versionMinor = "0" + versionMinor;

            // The parse fails only if the concatenated text overflows int, in which case 0 is
            // returned.
            if (int.TryParse(string.Format(string.Format("{0}{1}", version.Major, versionMinor)), out versionAsNumber))
            {
                return versionAsNumber;
            }
            return 0;
        }

        /// <summary>
        /// Internal result of Search, which GetLicense maps to its bool result and feedback.
        /// </summary>
        private enum LicenseResult
        {
            AlmNotInstalled = 0,
            LicenseIsMissing = 1,
            LicenseIsGranted = 2
        }
    }
}
