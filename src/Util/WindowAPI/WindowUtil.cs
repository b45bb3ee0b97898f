using System.Diagnostics;

namespace AuroraUIComponent.Util.WindowAPI
{
    public static class WindowUtil
    {
        /// <summary>
        /// Shows the folder in the system's file browser; Explorer brings a window that already
        /// shows it to the front.
        /// </summary>
        public static void OpenOrActivateFolder(string folderPath)
        {
            Process.Start("explorer.exe", $"\"{folderPath}\"");
        }
    }
}
