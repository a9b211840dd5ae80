// Stand-in for the host's licence manager (ALM). It holds no licence and never grants one:
// every request is refused, and what a person would see is written to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.Licensing;

namespace Siemens.Automation.Basics.Licensing
{
    /// <summary>
    /// Whether the licence manager may show its grant dialog.
    /// </summary>
    public enum LicenseGrantModes
    {
        DisplayDialog,
        Silent
    }

    /// <summary>
    /// The host's licence manager.
    /// </summary>
    public interface ILicenseManager
    {
        int GrantLicense(CultureInfo culture,
                         string moduleId,
                         string version,
                         string extra1,
                         string extra2,
                         string extra3,
                         object extraData,
                         LicenseGrantModes grantMode,
                         out byte grantMethod);

        void ShowMissingLicenseFeedback(string productVersion);

        void ShowLicenseFeedback(string productVersion, int feedbackCode);
    }
}

namespace Siemens.Automation.Basics
{
    /// <summary>
    /// Stand-in licence manager DLC: refuses every licence. A non-zero FeedbackCode makes it
    /// fail as a licence manager that is not installed.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        /// <summary>
        /// Feedback code that GrantLicense answers; 0 means the call itself worked.
        /// </summary>
        public int FeedbackCode { get; set; }

        /// <summary>
        /// Every line shown so far, in order.
        /// </summary>
        public IList<string> Shown
        {
            get { return m_Shown; }
        }

        public int GrantLicense(CultureInfo culture,
                                string moduleId,
                                string version,
                                string extra1,
                                string extra2,
                                string extra3,
                                object extraData,
                                LicenseGrantModes grantMode,
                                out byte grantMethod)
        {
            if (grantMode == LicenseGrantModes.DisplayDialog)
            {
                Show(string.Format("Grant dialog for {0} version {1}", moduleId, version));
            }

            // No licence is held here, so the grant method always says it is missing.
            grantMethod = 1;
            return FeedbackCode;
        }

        public void ShowMissingLicenseFeedback(string productVersion)
        {
            Show(string.Format("Missing license feedback for '{0}'", productVersion));
        }

        public void ShowLicenseFeedback(string productVersion, int feedbackCode)
        {
            Show(string.Format("License feedback {0} for '{1}'", feedbackCode, productVersion));
        }

        private void Show(string line)
        {
            Console.WriteLine(line);
            m_Shown.Add(line);
        }

        private readonly List<string> m_Shown = new List<string>();
    }
}
