// Stand-in for the host's hardware-configuration meta data and ACF contracts: the ACF info that
// the host hands to an ACF factory, and what the host calls on factories and ACFs.
using System;
using Siemens.Automation.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Meta;

namespace Siemens.Simatic.HwConfiguration.Basics.Meta
{
    /// <summary>
    /// Name and version of an ACF, compared by value.
    /// </summary>
    public class NameVersion
    {
        public NameVersion(string name, DlcVersion version)
        {
            m_Name = name;
            m_Version = version;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public DlcVersion Version
        {
            get { return m_Version; }
        }

        public override bool Equals(object obj)
        {
            NameVersion other = obj as NameVersion;
            return other != null && m_Name == other.m_Name && Equals(m_Version, other.m_Version);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_Name, m_Version);
        }

        private readonly string m_Name;
        private readonly DlcVersion m_Version;
    }

    /// <summary>
    /// A named type attribute of an ACF (such as an EDS file or a default station).
    /// </summary>
    public interface ITypeAttributeInfo
    {
        string Name { get; }
    }

    /// <summary>
    /// Meta data that describe an ACF.
    /// </summary>
    public interface IAcfInfo
    {
        NameVersion Key { get; }

        string Name { get; }

        DlcVersion Version { get; }

        ITypeAttributeInfo GetAcfTypeAttribute(string name);
    }

    /// <summary>
    /// Stand-in type attribute: only its name.
    /// </summary>
    public class TypeAttributeInfo : ITypeAttributeInfo
    {
        public TypeAttributeInfo(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        private readonly string m_Name;
    }

    /// <summary>
    /// Stand-in ACF info: a key and the type attributes, looked up by name.
    /// </summary>
    public class AcfInfo : IAcfInfo
    {
        public AcfInfo(NameVersion key, params ITypeAttributeInfo[] typeAttributes)
        {
            m_Key = key;
            m_TypeAttributes = typeAttributes;
        }

        public NameVersion Key
        {
            get { return m_Key; }
        }

        public string Name
        {
            get { return m_Key.Name; }
        }

        public DlcVersion Version
        {
            get { return m_Key.Version; }
        }

        public ITypeAttributeInfo GetAcfTypeAttribute(string name)
        {
            return Array.Find(m_TypeAttributes, attribute => attribute.Name == name);
        }

        private readonly NameVersion m_Key;
        private readonly ITypeAttributeInfo[] m_TypeAttributes;
    }
}

namespace Siemens.Simatic.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// What the host calls on an ACF.
    /// </summary>
    public interface IAcf
    {
        bool Attach(IWorkingContext workingContext);

        void PostAttach();

        void PreDetach();

        void Detach();

        void InitAcf(IAcfManager mgr);

        void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode);

        void PrepareRemove(IAcfManager acfManager);
    }

    /// <summary>
    /// An ACF of which the host keeps one instance.
    /// </summary>
    public interface ISingletonAcf : IAcf
    {
    }

    /// <summary>
    /// A DLC that creates ACFs from their ACF info.
    /// </summary>
    public interface IAcfFactory : IDlc
    {
        IAcf CreateAcf(IAcfInfo acfInfo);
    }
}
