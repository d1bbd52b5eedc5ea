// Stand-in for the Windows Installer host's session API, which only works inside msiexec.
// It holds just the members the custom actions call; a real installer build uses WiX's DTF
// assembly instead. Log writes to the console in place of the install log.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    /// <summary>
    /// Marks a method that the installer may call as a custom action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    /// <summary>
    /// What a custom action returns to the installer.
    /// </summary>
    public enum ActionResult
    {
        Success
    }

    /// <summary>
    /// The installer session handed to a custom action.
    /// </summary>
    public class Session
    {
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
