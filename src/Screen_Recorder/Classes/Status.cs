namespace Screen_Recorder.Classes
{
    /// <summary>
    /// Callback that receives a status as text and returns nothing.
    /// </summary>
    public delegate void Status(string status);
}
