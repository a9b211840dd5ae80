using System;
using Siemens.Automation.Basics;
using Siemens.MC.Drives.Common.StartdriveLicense.LicenseManager;
using Siemens.Simatic.HwConfiguration.Basics.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void CreateAcf_RejectsAMissingInfoOrKey_AndAnswersNullForAnotherVersion()
        {
            IAcfFactory factory = Host.Factory(Host.Context("17.0"));

            Assert.Throws<ArgumentNullException>(() => factory.CreateAcf(null));
            // AcfInfo(null) has a null key and no type attributes; Assert.Throws demands exactly
            // ArgumentException, so an ArgumentNullException here would fail.
            Assert.Throws<ArgumentException>(() => factory.CreateAcf(new AcfInfo(null)));
            // Another version is answered with null, not with an exception.
            Assert.Null(factory.CreateAcf(Host.Info(12)));
        }

        [Fact]
        public void InitAcf_WithoutManager_RegistersNothing()
        {
            IAcf acf = Host.Factory(Host.Context("17.0")).CreateAcf(Host.Info(11));

            // Record.Exception gives null when the call throws nothing.
            Assert.Null(Record.Exception(() => acf.InitAcf(null)));
        }

        [Fact]
        public void Attach_WithoutWorkingContext_Fails()
        {
            // The check DLC is created directly here, not through a DlcManager.
            Assert.False(((IDlc)new StartdriveLicenseManager()).Attach(null));
        }

        [Fact]
        public void GrantDialog_ComesAgainOnTheFirstCheckAfterAttachingAgain()
        {
            WorkingContext context = Host.Context("17.0");
            Host.Check(context);
            // The DlcManager caches by name, so this is the instance that the check above used.
            IDlc check = (IDlc)context.DlcManager.Load(Host.CheckDlc);

            check.Detach();
            // Detaching and attaching again brings back the grant dialog on the next check.
            check.Attach(context);
            Host.Check(context);

            Assert.Equal(new[]
            {
                "Grant dialog for SNSDPR version 1700",
                "Missing license feedback for 'Startdrive Advanced V17'",
                "Grant dialog for SNSDPR version 1700",
                "Missing license feedback for 'Startdrive Advanced V17'"
            }, Host.LicenseManager(context).Shown);
        }

        [Fact]
        public void ProjectVersion_GivesTheFourDigitVersionAndProductText()
        {
            // Major and minor take two digits each, as 16.1 gives 1601 and 17.0 gives 1700, while
            // the product text keeps .1 and drops .0.
            WorkingContext minor = Host.Context("16.1");
            // With no project open, the version sent is 0 and the product text is empty.
            WorkingContext none = Host.Context(null);

            Assert.False(Host.Check(minor));
            Assert.False(Host.Check(none));

            Assert.Equal(new[]
            {
                "Grant dialog for SNSDPR version 1601",
                "Missing license feedback for 'Startdrive Advanced V16.1'"
            }, Host.LicenseManager(minor).Shown);
            Assert.Equal(new[]
            {
                "Grant dialog for SNSDPR version 0",
                "Missing license feedback for ''"
            }, Host.LicenseManager(none).Shown);
        }

        [Fact]
        public void FeedbackCode_NotZero_ShowsThatFeedbackInsteadOfTheMissingLicense()
        {
            // A non-zero code such as 5 shows that feedback instead of the missing licence, and
            // the check still answers false.
            WorkingContext context = Host.Context("17.0", 5);

            Assert.False(Host.Check(context));

            Assert.Equal(new[]
            {
                "Grant dialog for SNSDPR version 1700",
                "License feedback 5 for 'Startdrive Advanced V17'"
            }, Host.LicenseManager(context).Shown);
        }
    }
}
