/*
 * Sets the process-wide WinForms rendering defaults before any form is created.
 */
namespace TimeRecorder;

internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
