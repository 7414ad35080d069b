namespace NucSerial.API
{
    /// <summary>
    /// Every command is the prefix, one space, then a keyword, e.g. "#nuc imp" or "#nuc beep_on".
    /// </summary>
    public class SerialCommands
    {
        public static string ItPrefix => "#nuc";
        public static string Impulses => "imp";
        public static string Button => "btn";
        public static string Shield => "shld";
        public static string BeepState => "beep";
        public static string BeepOn => "beep_on";
        public static string BeepOff => "beep_off";
        /// <summary>
        /// Device status query, sent as "#nuc v?".
        /// </summary>
        public static string DevStatus => "v?";

        public static string ImpulsesCmd { get => ItPrefix + " " + Impulses; }
        public static string ButtonCmd { get => ItPrefix + " " + Button; }
        public static string ShieldCmd { get => ItPrefix + " " + Shield; }
        public static string BeepStateCmd { get => ItPrefix + " " + BeepState; }

        public static string BeepOnCmd { get => ItPrefix + " " + BeepOn; }
        public static string BeepOffCmd { get => ItPrefix + " " + BeepOff; }

        public static string DevStatusCmd { get => ItPrefix + " " + DevStatus; }

        /// <summary>
        /// Null queries the beep state, true and false switch it; a bool? has no other value, so
        /// the final throw is never reached.
        /// </summary>
        public static string BeepCmd(bool? state = null)
        {
            if (state == null)
                return BeepStateCmd;
            if (state == true)
                return BeepOnCmd;
            if (state == false)
                return BeepOffCmd;
            throw new Exception("What?");
        }
    }
}
