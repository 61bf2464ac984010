namespace StalkerLib.ScriptEntity
{
    class Tools
    {
        public static void r_ctime(Packet packet)
        {
            packet.r_u8();
        }
    }
}
