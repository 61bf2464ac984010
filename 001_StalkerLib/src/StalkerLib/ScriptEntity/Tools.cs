/*
 * Skips a saved time value. A year byte of zero means no time follows; otherwise five more bytes
 * and a u16 follow, 8 bytes in all. Nothing is kept.
 */
namespace StalkerLib.ScriptEntity
{
    class Tools
    {
        public static void r_ctime(Packet packet)
        {
            if (packet.r_u8() != 0) //year
            {
                packet.r_u8(); //month
                packet.r_u8(); //day
                packet.r_u8(); //hour
                packet.r_u8(); //minute
                packet.r_u8(); //second
                packet.r_u16(); //millisecond
            }
        }
    }
}
