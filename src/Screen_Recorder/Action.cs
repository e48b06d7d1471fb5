/*
 * Declares a callback type that takes one string and returns nothing.
 */
namespace Screen_Recorder
{
    public delegate void Action(string action);
}
