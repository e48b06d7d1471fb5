namespace Screen_Recorder
{
    /// <summary>
    /// Carries actions such as "Start Recording:" from the main form to the recording overlay.
    /// </summary>
    public static class ProcessActions
    {
        public static event Action OnNewAction;

        public static void HandleAction(string action)
        {
            OnNewAction?.Invoke(action);
        }
    }
}
