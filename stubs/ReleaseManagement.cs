// Stand-in for the host's project service: it tells the version of the open project.
using System;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    /// <summary>
    /// Tells which version the open project has.
    /// </summary>
    public interface IProjectCompatibilityService
    {
        Version ProjectVersion { get; }
    }

    /// <summary>
    /// Stand-in project compatibility service DLC.
    /// </summary>
    public class ServicePackProjectCompatibilityService : IProjectCompatibilityService
    {
        /// <summary>
        /// Version of the open project; null while no project is open.
        /// </summary>
        public Version ProjectVersion { get; set; }
    }
}
