// Stand-in for the NHotkey and NHotkey.WindowsForms packages, which NuGet does not serve here. It holds
// only the members that frmRecorder calls and is written on the Windows Forms API, so that it runs
// under Mono too: a hotkey works while a window of the program has the keyboard. The real package
// registers it with Windows, so that it works whichever program has the keyboard.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NHotkey
{
    public class HotkeyEventArgs : EventArgs
    {
        public HotkeyEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Set by the handler to keep the key from going on to the window.</summary>
        public bool Handled { get; set; }
    }
}

namespace NHotkey.WindowsForms
{
    public class HotkeyManager : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;
        private readonly Dictionary<string, KeyValuePair<Keys, EventHandler<HotkeyEventArgs>>> hotkeys =
            new Dictionary<string, KeyValuePair<Keys, EventHandler<HotkeyEventArgs>>>();

        private HotkeyManager()
        {
            Application.AddMessageFilter(this);
        }

        public static HotkeyManager Current { get; } = new HotkeyManager();

        public void AddOrReplace(string name, Keys keys, EventHandler<HotkeyEventArgs> handler)
        {
            hotkeys[name] = new KeyValuePair<Keys, EventHandler<HotkeyEventArgs>>(keys, handler);
        }

        public void Remove(string name)
        {
            hotkeys.Remove(name);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
                return false;
            Keys pressed = (Keys)(m.WParam.ToInt64() & 0xFFFF) | Control.ModifierKeys;
            foreach (KeyValuePair<string, KeyValuePair<Keys, EventHandler<HotkeyEventArgs>>> hotkey in hotkeys)
            {
                if (hotkey.Value.Key == pressed)
                {
                    HotkeyEventArgs e = new HotkeyEventArgs(hotkey.Key);
                    hotkey.Value.Value(this, e);
                    return e.Handled;
                }
            }
            return false;
        }
    }
}
