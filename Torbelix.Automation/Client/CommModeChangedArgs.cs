using System;

namespace Torbelix.Automation.Client
{
    /// <summary>
    /// Carries the new mode when App.UseCloudComm is set.
    /// </summary>
    public class CommModeChangedArgs : EventArgs
    {
        public CommModeChangedArgs(bool isCloudMode)
        {
            IsCloudMode = isCloudMode;
        }

        public bool IsCloudMode { get; private set; }
    }
}
