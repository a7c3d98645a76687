/*
 * Holds a minutes-and-seconds duration and formats it as "m:ss". The float constructor truncates
 * its input to whole seconds and treats it all as seconds.
 */
using UnityEngine;

namespace VallaTra.Game {
    public struct GameTime {
        private int minutes;
        private int seconds;

        public GameTime (float sec) : this (0, (int) sec) { }

        public GameTime (int min, int sec) {
            // Carries whole minutes out of the seconds: 125 seconds gives 2 minutes and 5 seconds,
            // shown as "2:05".
            if (sec > 59) {
                int addMinutes = sec / 60;
                min += addMinutes;
                sec -= addMinutes * 60;
            }
            minutes = min;
            seconds = sec;
        }

        public int Minutes {
            get { return minutes; }
        }

        public int Seconds {
            get { return seconds; }
        }

        public override string ToString() {
            return minutes.ToString () + ":" + (seconds <= 9 ? "0" : string.Empty) + seconds.ToString ();
        }
    }
}
