// Stand-in for the host framework's DLC basics: the DLC contract, the working context and the
// DLC manager that loads DLCs by name. The host program itself cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Siemens.Automation.Basics
{
    /// <summary>
    /// Answer of a DLC to the question whether it may be unloaded.
    /// </summary>
    public enum PreDetachResults
    {
        UnloadConfirmed
    }

    /// <summary>
    /// A component that the DLC manager loads by name and attaches to a working context.
    /// </summary>
    public interface IDlc
    {
        PreDetachResults CanUnload { get; }

        string ClassName { get; }

        IWorkingContext WorkingContext { get; }

        bool Attach(IWorkingContext workingContext);

        void PostAttach();

        void PreDetach();

        void Detach();

        IDlc Clone(IWorkingContext workingContext);
    }

    /// <summary>
    /// The context that DLCs work in; it owns the DLC manager.
    /// </summary>
    public interface IWorkingContext
    {
        IDlcManager DlcManager { get; }
    }

    /// <summary>
    /// Loads DLCs by their full type name.
    /// </summary>
    public interface IDlcManager
    {
        object Load(string name);

        object Load(string name, bool throwIfMissing);
    }

    /// <summary>
    /// Four-part version of a DLC, compared by value.
    /// </summary>
    public class DlcVersion
    {
        public DlcVersion(int major, int minor, int build, int revision)
        {
            m_Version = new Version(major, minor, build, revision);
        }

        public override bool Equals(object obj)
        {
            DlcVersion other = obj as DlcVersion;
            return other != null && m_Version.Equals(other.m_Version);
        }

        public override int GetHashCode()
        {
            return m_Version.GetHashCode();
        }

        private readonly Version m_Version;
    }

    /// <summary>
    /// Stand-in working context: one DLC manager, whose DLCs all work in this context.
    /// </summary>
    public class WorkingContext : IWorkingContext
    {
        public WorkingContext()
        {
            m_DlcManager = new DlcManager(this);
        }

        public IDlcManager DlcManager
        {
            get { return m_DlcManager; }
        }

        private readonly IDlcManager m_DlcManager;
    }

    /// <summary>
    /// Stand-in DLC manager: creates each DLC once for its working context, attaches it there
    /// when it is an IDlc, and hands out the same instance on every later Load.
    /// </summary>
    public class DlcManager : IDlcManager
    {
        public DlcManager(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        public object Load(string name)
        {
            return Load(name, true);
        }

        public object Load(string name, bool throwIfMissing)
        {
            object dlc;
            if (m_Dlcs.TryGetValue(name, out dlc))
            {
                return dlc;
            }

            Type type = FindType(name);
            if (type == null)
            {
                if (throwIfMissing)
                {
                    throw new TypeLoadException("No DLC named " + name);
                }
                return null;
            }

            dlc = Activator.CreateInstance(type);
            m_Dlcs[name] = dlc;

            IDlc attachable = dlc as IDlc;
            if (attachable != null)
            {
                attachable.Attach(m_WorkingContext);
                attachable.PostAttach();
            }
            return dlc;
        }

        /// <summary>
        /// Looks in the loaded assemblies, then in the program folder's assemblies whose file name
        /// is a leading part of the DLC's name.
        /// </summary>
        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }

            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (name.StartsWith(Path.GetFileNameWithoutExtension(file) + "."))
                {
                    Type type = Assembly.LoadFrom(file).GetType(name);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        private readonly IWorkingContext m_WorkingContext;
        private readonly Dictionary<string, object> m_Dlcs = new Dictionary<string, object>();
    }
}
