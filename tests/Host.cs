using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.MC.Drives.Common.StartdriveLicense;
using Siemens.Simatic.HwConfiguration.Basics.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Meta;

namespace Tests
{
    /// <summary>
    /// The host's part, as the example does it: a working context with its DLCs, loaded by name.
    /// </summary>
    internal static class Host
    {
        public const string FactoryDlc = "Siemens.MC.Drives.Common.StartdriveLicense.Acf.AcfFactory";
        public const string CheckDlc = "Siemens.MC.Drives.Common.StartdriveLicense.LicenseManager.StartdriveLicenseManager";

        /// <summary>
        /// A working context whose open project has the version (null: no project open) and whose
        /// licence manager answers the feedback code.
        /// </summary>
        public static WorkingContext Context(string projectVersion, int feedbackCode = 0)
        {
            WorkingContext context = new WorkingContext();
            ServicePackProjectCompatibilityService project = (ServicePackProjectCompatibilityService)context.DlcManager.Load(
                "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService");
            project.ProjectVersion = projectVersion == null ? null : System.Version.Parse(projectVersion);
            LicenseManager(context).FeedbackCode = feedbackCode;
            return context;
        }

        public static LicenseManager LicenseManager(IWorkingContext context)
        {
            return (LicenseManager)context.DlcManager.Load("Siemens.Automation.Basics.LicenseManager");
        }

        public static IAcfFactory Factory(IWorkingContext context)
        {
            return (IAcfFactory)context.DlcManager.Load(FactoryDlc);
        }

        public static IAcfInfo Info(int major, params ITypeAttributeInfo[] typeAttributes)
        {
            return new AcfInfo(new NameVersion("AcfStartdriveLicense", new DlcVersion(major, 0, 0, 0)), typeAttributes);
        }

        /// <summary>
        /// The licence ACF, created, attached to the context and initialized with the manager.
        /// </summary>
        public static IAcf InitializedAcf(IWorkingContext context, IAcfManager manager)
        {
            IAcf acf = Factory(context).CreateAcf(Info(11));
            acf.Attach(context);
            acf.PostAttach();
            acf.InitAcf(manager);
            return acf;
        }

        /// <summary>
        /// Runs the licence check of the DLC that the ACF loads.
        /// </summary>
        public static bool Check(IWorkingContext context)
        {
            return ((IStartdriveLicenseManager)context.DlcManager.Load(CheckDlc)).GetLicense();
        }
    }
}
