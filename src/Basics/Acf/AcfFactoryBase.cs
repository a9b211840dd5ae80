using System;
using System.Reflection;
using System.Collections;
using Siemens.Automation.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Siemens.Simatic.HwConfiguration.Basics.Acf;

/// <summary>
/// This class are used to create the AcfAttribute.
/// </summary>
namespace Siemens.MC.Drives.Common.StartdriveLicense.Basics.Acf
{
    /// <summary>
    /// Base DLC factory that maps each AcfAttribute key to a constructor taking IAcfInfo. The map
    /// is built from this assembly's types on Attach.
    /// </summary>
    public abstract class AcfFactoryBase : IAcfFactory
    {
        /// <summary>
        /// constructor
        /// </summary>
        protected AcfFactoryBase()
        {
        }

        /// <summary>
        /// used to create an acf object
        /// </summary>
        /// <param name="acfInfo">meta data which describe the acf; it depend on the acf </param>
        /// <returns>the created acf</returns>
        public virtual IAcf CreateAcf(IAcfInfo acfInfo)
        {
            if (acfInfo == null)
            {
                throw new System.ArgumentNullException("acfInfo");
            }

            // The key is the lookup into the constructor table, so a missing key is rejected
            // instead of returning null.
            if (acfInfo.Key == null)
            {
                throw new System.ArgumentException("No key found in ACF info",
                                                   "acfInfo");
            }

            // get a handle to the constructor of the ACF's class
            ConstructorInfo constrInfo = (ConstructorInfo)this.m_CreateableAcfs[acfInfo.Key];

            // create a new instance of the requested ACF with the requested version
            if (constrInfo != null)
            {
                // A key not in the table yields null from the Hashtable indexer, and then this
                // method returns null rather than throwing.
                return constrInfo.Invoke(new Object[] { acfInfo }) as IAcf;
            }

            return null;
        }

        /// <summary>
        /// Test for <see cref="IDlc.CanUnload"/>
        /// Allows the DLC to be unloaded at any time.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.UnloadConfirmed;
            }
        }

        /// <summary>
        /// see: <see cref="IDlc.WorkingContext"/>
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return this.m_WorkingContext;
            }
        }

        /// <summary>
        /// See: <see cref="IDlc.ClassName"/> returns the full type name of derived class
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Create a clone of the ACF factory base
        /// </summary>
        /// <param name="workingContext">[IN] The context under which the the dlc should work. You may not assume that the instance has the same working context as this instance of any properties</param>
        /// <returns>new instance with same state but a different working context</returns>
        public virtual IDlc Clone(IWorkingContext workingContext)
        {
            AcfFactoryBase result = this.CreateFactory();

            // The table is shallow-copied, so the clone shares the ConstructorInfo objects but can
            // be changed independently.
            result.m_CreateableAcfs = (Hashtable)this.m_CreateableAcfs.Clone();

            // Attach skips the assembly scan for the clone, because the table is already set.
            result.Attach(workingContext);

            return result;
        }

        /// <summary>
        /// Creates a new instance of the particular factory class
        /// </summary>
        /// <returns>new instance of acf factory</returns>
        protected abstract AcfFactoryBase CreateFactory();

        /// <summary>
        /// This Method is invoked by Dlc manager
        /// used to initialize the factory
        /// </summary>
        /// <param name="workingContext">the context under which this
        /// DLC should work</param>
        /// <returns>true, if initialization was successful,
        /// otherwise false</returns>
        public virtual bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            // The scan runs only when the table is still null, so repeated Attach calls do not
            // rebuild it.
            this.InitializeCreatableAcfs();
            return true;
        }

        /// <summary>
        /// This Method is invoked after all Dlcs are attached
        /// </summary>
        public virtual void PostAttach()
        {
        }

        /// <summary>
        /// This Method is invoked on detaching.
        /// </summary>
        public virtual void Detach()
        {
        }

        /// <summary>
        /// This Method is invoked before detaching.
        /// </summary>
        public virtual void PreDetach()
        {
        }

        /// <summary>
        /// Gathers the constructors of all acfs located in this DLC
        /// </summary>
        private void InitializeCreatableAcfs()
        {
            if (this.m_CreateableAcfs == null)
            {
                this.m_CreateableAcfs = new Hashtable();

                // now gather and register the types of all acfs that are
                // located in this DLC
                foreach (Type type in this.GetType().Assembly.GetTypes())
                {
                    foreach (AcfAttribute attr in
                                type.GetCustomAttributes(typeof(AcfAttribute),
                                                         false))
                    {
                        // Only types with an instance constructor taking exactly one IAcfInfo are
                        // registered. The constructor may be non-public. Attributed types without
                        // such a constructor are skipped silently.
                        ConstructorInfo constrInfo = type.GetConstructor(s_BindingAttr,
                                                                  null,
                                                                  s_ArgTypes,
                                                                  null);

                        if (constrInfo != null)
                        {
                            // If several types declare the same name and version, the last one
                            // scanned wins.
                            this.m_CreateableAcfs[attr.Key] = constrInfo;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// NonPublic is included so ACF classes can hide their constructor from other callers and
        /// still be created here.
        /// </summary>
        private const BindingFlags s_BindingAttr = BindingFlags.Instance
                                                   | BindingFlags.Public
                                                   | BindingFlags.NonPublic;

        /// <summary>
        /// The working context (under which the factory should work (to get required DLCs)
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Cache for the constructors of createable acfs
        /// </summary>
        private Hashtable m_CreateableAcfs;

        /// <summary>
        /// Argument list used for lookup of acf's construtor
        /// </summary>
        private static Type[] s_ArgTypes = new Type[] { typeof(IAcfInfo) };
    }
}
