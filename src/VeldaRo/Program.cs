/*
 * Polls four disk-bay buttons about every 200 ms, copies each button's state to its LED and, when
 * a button goes down, may log it and start that bay's program. The constructor reads each bay's
 * settings from VeldaRo.ini in the current directory, numbering bays from 1 there and from 0 in
 * the arrays. Main then calls ScanButtons forever, and buttonState carries each reading to the
 * next pass.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ini;

namespace VeldaRo
{
    internal class Program
    {
        private const int DISK_COUNT = 4;

        private IniFile.CONFIG_SETTINGS[] configSettings = new IniFile.CONFIG_SETTINGS[DISK_COUNT];
        /// <summary>
        /// Starts at 0, so a button already held at start counts as a press on the first pass.
        /// </summary>
        private int[] buttonState = new int[DISK_COUNT];
        private logfunction log = new logfunction();

        public Program()
        {
            IniFile IniFileObj = new IniFile(Directory.GetCurrentDirectory() + "\\" + "VeldaRo.ini");
            for (int i = 0; i < DISK_COUNT; i++)
            {
                // No disk is known at start.
                IniFileObj.IniInitDiskValue(i);
                IniFileObj.IniGetConfigSettings(i + 1, ref configSettings[i]);
            }
        }

        /// <summary>
        /// One pass over the bays: the LED follows the button, and a press is logged and starts
        /// the bay's program as its settings say.
        /// </summary>
        public void ScanButtons()
        {
            for (int i = 0; i < DISK_COUNT; i++)
            {
                int state = HtspApi.selnolio_is_button_pressed(i);
                // The LED is written only when a reading changes.
                if (state == buttonState[i])
                    continue;
                HtspApi.selnolio_set_led(i, state);
                // Only a 0-to-1 change counts as a press; any other change just updates the LED
                // and stored state.
                if (state == 1 && buttonState[i] == 0)
                {
                    if (configSettings[i].LogEvent)
                        log.Write("Disk{0} button pressed", i + 1);
                    if (configSettings[i].IsCustomProgramButtonPressed)
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo(configSettings[i].CustomProgramButtonPressed);
                        if (configSettings[i].CustomProgramButtonPressedHidden)
                            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        Process.Start(startInfo);
                    }
                }
                buttonState[i] = state;
            }
        }

        static void Main(string[] args)
        {
            Program program = new Program();
            while (true)
            {
                program.ScanButtons();
                // A press shorter than this interval can be missed.
                Thread.Sleep(200);
            }
        }
    }
}
