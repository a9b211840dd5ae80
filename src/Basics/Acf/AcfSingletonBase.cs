using System;
using Siemens.Automation.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Siemens.Simatic.HwConfiguration.Basics.Acf;
using Siemens.Simatic.HwConfiguration.Basics.Basics;

/// <summary>
/// This class are used to implement the default methods of an AcfSingletons.
/// </summary>
namespace Siemens.MC.Drives.Common.StartdriveLicense.Basics.Acf
{
    /// <summary>
    /// Base for singleton ACFs. It tracks the attach and detach lifecycle in State and loads the
    /// facade lazily.
    /// </summary>
    public abstract class AcfSingletonBase : ISingletonAcf
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">AcfInfo</param>
        protected AcfSingletonBase(IAcfInfo acfInfo)
        {
            m_AcfInfo = acfInfo;

            m_State = AcfState.Created;
        }

        /// <summary>
        /// Get the current state of the acf due to attach/detach
        /// </summary>
        public AcfState State
        {
            get
            {
                return m_State;
            }
        }

        /// <summary>
        /// Get the working context after this dlc is attached
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Get the HwcnBasicsFacade after this dlc is attached
        /// </summary>
        public IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                // The facade is loaded on first use, and only while a context is attached. Before
                // Attach or after Detach this returns null unless it was loaded earlier, in which
                // case the cached facade is kept.
                if (m_HwcnBasicsFacade == null
                    && m_WorkingContext != null)
                {
                    m_HwcnBasicsFacade = (IHwcnBasicsFacade)m_WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
                }

                return m_HwcnBasicsFacade;
            }
        }

        /// <summary>
        /// Check if current acf is valid.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Used to get the meta informations
        /// </summary>
        public IAcfInfo MetaInfo
        {
            get
            {
                return m_AcfInfo;
            }
        }

        /// <summary>
        /// Used to get the name of the acf
        /// </summary>
        public string Name
        {
            get
            {
                return m_AcfInfo.Name;
            }
        }

        /// <summary>
        /// Used to get the version of the acf
        /// </summary>
        public DlcVersion Version
        {
            get
            {
                return m_AcfInfo.Version;
            }
        }

        /// <summary>
        /// Used to get an acf type attribute (such as EDS file or default station)
        /// </summary>
        /// <param name="name">
        /// The name of the acf type attribute.
        /// See also GetAcfTypeAttribute(Name, Version).
        /// </param>
        /// <returns>
        /// The demanded acf type attribute option. <c>null</c> if there is no
        /// acf type attribute with the given name.
        /// </returns>
        public ITypeAttributeInfo GetAcfTypeAttribute(string name)
        {
            return m_AcfInfo.GetAcfTypeAttribute(name);
        }

        /// <summary>
        /// This method will be called after load of the configuration and the devices.
        /// <br />Example: Create devices bevor all devices are created.
        /// </summary>
        /// <param name="mgr"></param>
        public virtual void InitAcf(IAcfManager mgr)
        {
        }

        /// <summary>
        /// This method will be called after initialization of acf-manager is done and after all acfs have been initialized.
        /// </summary>
        /// <param name="mgr"></param>
        /// <param name="operationalMode">Operational mode of HW Configuration</param>
        public virtual void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
        }

        /// <summary>
        /// This method invalidates the Acf (obsolete) instance.
        /// </summary>
        public void PrepareRemove()
        {
            // Nothing to invalidate in the base class. Derived classes use the overload that takes
            // IAcfManager.
            return;
        }

        /// <summary>
        /// Start the attaching of the acf
        /// </summary>
        /// <param name="workingContext">current working context</param>
        /// <returns>success of attaching</returns>
        public virtual bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;

            // State only moves forward: Created, Attaching, Attached, Detaching, Detached.
            // Overrides should call base to keep it accurate.
            m_State = AcfState.Attaching;

            return true;
        }

        /// <summary>
        /// Set the end of the attaching of the acf
        /// </summary>
        public virtual void PostAttach()
        {
            m_State = AcfState.Attached;
        }

        /// <summary>
        /// Start the detaching of the acf
        /// </summary>
        public virtual void PreDetach()
        {
            m_State = AcfState.Detaching;
        }

        /// <summary>
        /// Set the end of the detaching of the acf
        /// </summary>
        public virtual void Detach()
        {
            m_State = AcfState.Detached;

            // The cached facade is not cleared here, so HwcnBasicsFacade still returns it after
            // Detach.
            m_WorkingContext = null;
        }

        /// <summary>
        /// Execute optional work directly after the wizard to clear the acf is closed.
        /// </summary>
        /// <param name="acfManager">current acf manager</param>
        public virtual void PrepareRemove(IAcfManager acfManager)
        {
        }

        /// <summary>
        /// Lifecycle states in the order the DLC manager drives them.
        /// </summary>
        public enum AcfState
        {
            Created = 0,
            Attaching = 1,
            Attached = 2,
            Detaching = 3,
            Detached = 4
        }

        private IWorkingContext m_WorkingContext;
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        private IAcfInfo m_AcfInfo;
        private AcfState m_State;
    }
}
