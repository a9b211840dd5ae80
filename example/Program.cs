// Does the host's part: loads the ACF factory by name, creates and attaches the licence ACF,
// calls its registered "GetGrantedLicense" twice, then removes and detaches it.
// Arguments: [project version, such as 17.0; none: no project open] [licence manager feedback code; none: 0]
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Simatic.HwConfiguration.Basics.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics.Actions;
using Siemens.Simatic.HwConfiguration.Basics.Meta;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            const string MethodName = "GetGrantedLicense";
            // The context owns one DlcManager, which creates each DLC once per name and returns
            // that same instance on every later Load, so the project service and licence manager
            // set up here are the instances found under those names in this context.
            WorkingContext context = new WorkingContext();

            ServicePackProjectCompatibilityService project = (ServicePackProjectCompatibilityService)context.DlcManager.Load(
                "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService");
            // With no argument ProjectVersion stays null, meaning no project is open;
            // Version.Parse throws on a single part such as 17.
            project.ProjectVersion = args.Length > 0 ? Version.Parse(args[0]) : null;

            LicenseManager licenseManager = (LicenseManager)context.DlcManager.Load("Siemens.Automation.Basics.LicenseManager");
            licenseManager.FeedbackCode = args.Length > 1 ? int.Parse(args[1]) : 0;

            IAcfFactory factory = (IAcfFactory)context.DlcManager.Load("Siemens.MC.Drives.Common.StartdriveLicense.Acf.AcfFactory");
            // The tests expect null for any major version other than 11, which would make the next
            // line throw.
            IAcf acf = factory.CreateAcf(new AcfInfo(new NameVersion("AcfStartdriveLicense", new DlcVersion(11, 0, 0, 0))));
            acf.Attach(context);
            acf.PostAttach();

            AcfManager acfManager = new AcfManager();
            // InitAcf registers the method at this manager's BaseActions; without it, CallMethod's
            // dictionary lookup throws KeyNotFoundException.
            acf.InitAcf(acfManager);
            BaseActions baseActions = acfManager.ConfigObject.BaseActions;
            // Only the first call shows the grant dialog; the second goes straight to the missing
            // licence feedback.
            for (int call = 0; call < 2; call++)
            {
                MethodData data = new MethodData();
                baseActions.CallMethod(MethodName, data);
                Console.WriteLine(MethodName + ": " + data.ReturnValue);
            }

            // PrepareRemove unregisters the method, so the next line prints False.
            acf.PrepareRemove(acfManager);
            Console.WriteLine(MethodName + " still registered: " + baseActions.IsRegistered(MethodName));
            acf.PreDetach();
            acf.Detach();
        }
    }
}
