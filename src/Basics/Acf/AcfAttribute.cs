using Siemens.Simatic.HwConfiguration.Basics.Meta;
using Siemens.Automation.Basics;
/// <summary>
/// This class are used to register and version a Acf. These meta Acfs are declared by the Attribute "Acf" and handled by AcfManager.
/// </summary>
namespace Siemens.MC.Drives.Common.StartdriveLicense.Basics.Acf
{
    public sealed class AcfAttribute : System.Attribute
    {
        private readonly NameVersion m_NameVersion;

        /// <summary>
        /// Generates a new instance of the 'Acf' attribute.
        /// </summary>
        /// <param name="name">Name of the acf</param>
        /// <param name="major">The major-part of the acf version</param>
        /// <param name="minor">The minor-part of the acf version</param>
        /// <param name="build">The build-part of the acf version</param>
        /// <param name="revision">The revision part of the acf version</param>
        public AcfAttribute(string name,
                            int major,
                            int minor,
                            int build,
                            int revision)
        {
            this.m_NameVersion = new NameVersion(name, new DlcVersion(major,
                                                                      minor,
                                                                      build,
                                                                      revision));
        }
        /// <summary>
        /// Gets the NameVersion of the Acf
        /// </summary>
        public NameVersion Key
        {
            get { return this.m_NameVersion; }
        }

        /// <summary>
        /// Gets the Name of the Acf
        /// </summary>
        public string Name
        {
            get { return this.m_NameVersion.Name; }
        }

        /// <summary>
        /// Gets the Version of the Acf
        /// </summary>
        public DlcVersion Version
        {
            get { return this.m_NameVersion.Version; }
        }
    }
}
