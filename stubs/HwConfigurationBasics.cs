// Stand-in for the host's hardware-configuration basics: its facade DLC, an ACF manager whose
// config object has BaseActions, where ACFs register methods that the host calls by name.
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Simatic.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Simatic.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Entry point of the hardware configuration within a working context.
    /// </summary>
    public interface IHwcnBasicsFacade
    {
        IWorkingContext WorkingContext { get; }
    }

    /// <summary>
    /// The manager that initializes ACFs.
    /// </summary>
    public interface IAcfManager
    {
        IConfigBase ConfigObject { get; }
    }

    /// <summary>
    /// The configuration object that holds the BaseActions.
    /// </summary>
    public interface IConfigBase
    {
        BaseActions BaseActions { get; }
    }

    /// <summary>
    /// Operational modes of the hardware configuration; no mode is used here.
    /// </summary>
    public enum OperationalModes
    {
    }

    /// <summary>
    /// Stand-in facade DLC: its working context is the one it was loaded in.
    /// </summary>
    public class HwcnBasicsFacade : IHwcnBasicsFacade, IDlc
    {
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.UnloadConfirmed; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            HwcnBasicsFacade clone = new HwcnBasicsFacade();
            clone.Attach(workingContext);
            return clone;
        }

        private IWorkingContext m_WorkingContext;
    }

    /// <summary>
    /// Stand-in ACF manager with one config object.
    /// </summary>
    public class AcfManager : IAcfManager
    {
        public IConfigBase ConfigObject
        {
            get { return m_ConfigObject; }
        }

        private readonly IConfigBase m_ConfigObject = new ConfigBase();
    }

    /// <summary>
    /// Stand-in config object with its BaseActions.
    /// </summary>
    public class ConfigBase : IConfigBase
    {
        public BaseActions BaseActions
        {
            get { return m_BaseActions; }
        }

        private readonly BaseActions m_BaseActions = new BaseActions();
    }
}

namespace Siemens.Simatic.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Data handed to a registered method; the method puts its answer in ReturnValue.
    /// </summary>
    public interface IMethodData
    {
        object ReturnValue { get; set; }
    }

    /// <summary>
    /// Stand-in method data.
    /// </summary>
    public class MethodData : IMethodData
    {
        public object ReturnValue { get; set; }
    }

    /// <summary>
    /// A method registered at the BaseActions.
    /// </summary>
    public delegate void MethodCallback(IMethodData data);

    /// <summary>
    /// Stand-in BaseActions: methods registered by name, which the host calls by that name.
    /// </summary>
    public class BaseActions
    {
        public void RegisterMethod(string name, MethodCallback callback)
        {
            m_Methods[name] = callback;
        }

        public void UnregisterMethod(string name)
        {
            m_Methods.Remove(name);
        }

        public bool IsRegistered(string name)
        {
            return m_Methods.ContainsKey(name);
        }

        /// <summary>
        /// Calls the method registered under the name, as the host does.
        /// </summary>
        public void CallMethod(string name, IMethodData data)
        {
            m_Methods[name](data);
        }

        private readonly Dictionary<string, MethodCallback> m_Methods = new Dictionary<string, MethodCallback>();
    }
}
