// Stand-in for the device's vibration motor, which can't be had here: it only says on the console
// when the motor would start and stop.
using System;

namespace PocketStockQuote
{
    public static class Vibrator
    {
        public static void On()
        {
            Console.WriteLine("vibrate: on");
        }

        public static void Off()
        {
            Console.WriteLine("vibrate: off");
        }
    }
}
