/*
 * Calls two native entry points in selnolio.dll and lays buttons and LEDs over one shared index
 * space, with buttons read at even indexes and LEDs set at odd ones.
 */
using System.Runtime.InteropServices;

namespace VeldaRo
{
    /// <summary>
    /// selnolio.dll 接口調用類
    /// selnolio_is_button_pressed(int buttonIndex) 函數用來判斷某個按钮是否按下, buttonIndex 對應按键的ID號.
    /// selnolio_set_led(int ledIndex, int ledValue) 函數用來設置LED燈, ledIndex 指ID號碼對應LED的index.
    /// </summary>
    class HtspApi
    {
        [DllImport("selnolio.dll", EntryPoint = "SetHTSPDiskButton", CharSet = CharSet.Ansi)]
        public static extern int _SetHTSPDiskButton(int index, int value);

        [DllImport("selnolio.dll", EntryPoint = "GetHTSPDiskButton", CharSet = CharSet.Ansi)]
        public static extern int _GetHTSPDiskButton(int index);

        public static int selnolio_is_button_pressed(int buttonIndex)
        {
            // Button 3 reads native index 6.
            return _GetHTSPDiskButton(buttonIndex * 2);
        }

        public static int selnolio_set_led(int ledIndex, int ledValue)
        {
            // LED 3 sets native index 7, so an LED never shares an index with a button.
            return _SetHTSPDiskButton(ledIndex * 2 + 1, ledValue);
        }
    }
}
