using Siemens.Automation.Basics;
using Siemens.MC.Drives.Common.StartdriveLicense.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics.Actions;
using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Factory_LoadedByName_CreatesANewLicenseAcf()
        {
            // Host.Context loads the project service and licence manager first; the factory is
            // then created, attached and post-attached by the same DlcManager.
            IAcfFactory factory = Host.Factory(Host.Context("17.0"));

            IAcf first = factory.CreateAcf(Host.Info(11));

            Assert.IsType<AcfStartdriveLicense>(first);
            // A second CreateAcf with an equal info still gives another instance, so the factory
            // keeps no ACF of its own.
            Assert.NotSame(first, factory.CreateAcf(Host.Info(11)));
        }

        [Fact]
        public void Clone_AttachesToTheOtherContext_AndCreatesTheSameAcf()
        {
            IAcfFactory factory = Host.Factory(Host.Context("17.0"));
            IWorkingContext other = Host.Context("17.0");

            // The clone does not go through the other context's DlcManager, so the test checks
            // that its own WorkingContext is the context passed in.
            IAcfFactory clone = (IAcfFactory)factory.Clone(other);

            Assert.NotSame(factory, clone);
            Assert.Same(other, clone.WorkingContext);
            Assert.IsType<AcfStartdriveLicense>(clone.CreateAcf(Host.Info(11)));
        }

        [Fact]
        public void Acf_Lifecycle_MovesState_AndReadsItsInfoAndContext()
        {
            WorkingContext context = Host.Context("17.0");
            TypeAttributeInfo station = new TypeAttributeInfo("DefaultStation");
            IAcfInfo info = Host.Info(11, station);
            AcfStartdriveLicense acf = (AcfStartdriveLicense)Host.Factory(context).CreateAcf(info);

            // Attach alone only reaches Attaching; PostAttach is what completes the attach.
            Assert.Equal(AcfStartdriveLicense.AcfState.Created, acf.State);
            acf.Attach(context);
            Assert.Equal(AcfStartdriveLicense.AcfState.Attaching, acf.State);
            acf.PostAttach();
            Assert.Equal(AcfStartdriveLicense.AcfState.Attached, acf.State);

            // The info object passed to CreateAcf is kept as it is, and Name and Version are read
            // from its key.
            Assert.Same(info, acf.MetaInfo);
            Assert.Equal("AcfStartdriveLicense", acf.Name);
            Assert.Equal(new DlcVersion(11, 0, 0, 0), acf.Version);
            Assert.Same(station, acf.GetAcfTypeAttribute("DefaultStation"));
            // An attribute the info does not hold gives null, as Array.Find in AcfInfo answers.
            Assert.Null(acf.GetAcfTypeAttribute("EdsFile"));
            Assert.Same(context, acf.HwcnBasicsFacade.WorkingContext);

            // Detaching takes both steps as well: PreDetach gives Detaching, Detach gives
            // Detached.
            acf.PreDetach();
            Assert.Equal(AcfStartdriveLicense.AcfState.Detaching, acf.State);
            acf.Detach();
            Assert.Equal(AcfStartdriveLicense.AcfState.Detached, acf.State);
        }

        [Fact]
        public void InitAcf_RegistersTheCheck_AndPrepareRemoveUnregistersIt()
        {
            AcfManager manager = new AcfManager();

            IAcf acf = Host.InitializedAcf(Host.Context("17.0"), manager);
            Assert.True(manager.ConfigObject.BaseActions.IsRegistered("GetGrantedLicense"));

            acf.PrepareRemove(manager);
            Assert.False(manager.ConfigObject.BaseActions.IsRegistered("GetGrantedLicense"));
        }

        [Fact]
        public void GetGrantedLicense_PutsTheCheckResultInReturnValue()
        {
            WorkingContext context = Host.Context("17.0");
            AcfManager manager = new AcfManager();
            Host.InitializedAcf(context, manager);
            MethodData data = new MethodData();

            // CallMethod hands data straight to the registered callback; with nothing registered
            // under the name, the dictionary lookup throws KeyNotFoundException.
            manager.ConfigObject.BaseActions.CallMethod("GetGrantedLicense", data);

            // IsType fails unless ReturnValue holds a boxed bool, then unwraps it for the False
            // check.
            Assert.False(Assert.IsType<bool>(data.ReturnValue));
            // Lines in Shown prove the callback reached the licence manager of this context.
            Assert.NotEmpty(Host.LicenseManager(context).Shown);
        }

        [Fact]
        public void GetLicense_Refused_AsksForTheProjectVersion_WithTheDialogOnlyFirst()
        {
            WorkingContext context = Host.Context("17.0");

            // Both checks load the same cached check DLC, so the dialog appearing only on the
            // first shows that this state lives in that instance; project 17.0 becomes module
            // version 1700 and product text V17.
            Assert.False(Host.Check(context));
            Assert.False(Host.Check(context));

            Assert.Equal(new[]
            {
                "Grant dialog for SNSDPR version 1700",
                "Missing license feedback for 'Startdrive Advanced V17'",
                "Missing license feedback for 'Startdrive Advanced V17'"
            }, Host.LicenseManager(context).Shown);
        }
    }
}
