/*
 * Builds the text commands sent to the device: each one is the "#nuc" prefix, a space and a
 * keyword, so ImpulsesCmd yields "#nuc imp".
 */
namespace NucSerial.API
{
    public class SerialCommands
    {
        /// <summary>
        /// These are properties rather than constants, so each ...Cmd getter rebuilds its string on
        /// every access.
        /// </summary>
        public static string Prefix => "#nuc";
        public static string Impulses => "imp";
        public static string Button => "btn";
        public static string Shield => "shld";
        public static string BeepState => "beep";
        public static string BeepOn => "beep_on";
        public static string BeepOff => "beep_off";
        public static string DevStatus => "v?";

        public static string ImpulsesCmd { get => Prefix + " " + Impulses; }
        public static string ButtonCmd { get => Prefix + " " + Button; }
        public static string ShieldCmd { get => Prefix + " " + Shield; }
        public static string BeepStateCmd { get => Prefix + " " + BeepState; }

        public static string BeepOnCmd { get => Prefix + " " + BeepOn; }
        public static string BeepOffCmd { get => Prefix + " " + BeepOff; }

        public static string DevStatusCmd { get => Prefix + " " + DevStatus; }

        /// <summary>
        /// Maps the three-state argument to a command: null queries the beep state ("#nuc beep"),
        /// true gives "#nuc beep_on" and false gives "#nuc beep_off".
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
