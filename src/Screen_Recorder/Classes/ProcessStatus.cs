namespace Screen_Recorder.Classes
{
    /// <summary>
    /// Carries statuses such as "Disable Menu:" and "Close:" from the recording overlay to the main form.
    /// </summary>
    public static class ProcessStatus
    {
        public static event Status OnNewStatus;

        public static void HandleStatus(string status)
        {
            OnNewStatus?.Invoke(status);
        }
    }
}
