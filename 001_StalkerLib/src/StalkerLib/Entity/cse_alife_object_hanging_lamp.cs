/*
 * Reads a hanging lamp's saved state in one of two layouts chosen by version, then appends
 * ambient, glow and bone fields from later versions. Base data comes only above version 20 and the
 * physics skeleton from version 69. The flag constants are distinct bits for the ushort m_flags.
 */
namespace StalkerLib.Entity
{
    class cse_alife_object_hanging_lamp : cse_alife_dynamic_object_visual
    {
        public const ushort FL_PHYSIC = 1;
        public const ushort FL_CAST_SHADOW = 2;
        public const ushort FL_R1 = 4;
        public const ushort FL_R2 = 8;
        public const ushort FL_TYPE_SPOT = 16;
        public const ushort FL_POINT_AMBIENT = 32;

        private cse_ph_skeleton _skeleton;

        private ushort m_flags;
        private rgba32 m_color;
        private float m_brightness;
        private string m_color_animator;
        private string m_light_texture;
        private float m_range;

        private float m_virtual_size;

        private string m_light_ambient_bone;
        private string m_light_main_bone;

        private string m_fixed_bones;
        private float m_spot_cone_angle;

        //ambient data
        private float m_ambient_radius;
        private float m_ambient_power;
        private string m_ambient_texture;
        //glow fields
        private string m_glow_texture;
        private float m_glow_radius;

        private float m_health;

        private float m_cs_unk1_float;
        private float m_cs_unk2_float;
        private float m_cs_unk3_float;

        //STATE_READ static members
        public override void STATE_Read(Packet packet, uint size)
        {
            if (m_version > 20)
                base.STATE_Read(packet, size);

            if (m_version >= 69)
            {
                _skeleton = new cse_ph_skeleton();
                _skeleton.STATE_Read(packet, size);
            }

            // For versions below 32 the visual block is read here, right before the lamp fields.
            if (m_version < 32)
                _visual.Read(packet, m_version);

            // Versions below 49 use the old layout, where two strings, an angle byte and further
            // values are skipped, and brightness, flags, startup animation, fixed bones and health
            // appear only from versions 11, 12, 18, 44 and 45 respectively.
            if (m_version < 49)
            {
                m_color.color = packet.r_u32();
                m_color_animator = packet.r_sz();
                packet.skip_sz();
                packet.skip_sz();

                m_range = packet.r_float();
                packet.r_angle8();
                if (m_version > 10)
                    m_brightness = packet.r_float();

                if (m_version > 11)
                    this.m_flags = packet.r_u16();

                if (m_version > 12)
                    packet.r_u32();

                if (m_version > 17)
                    _visual.m_startup_animation = packet.r_sz();

                // Versions 43 to 48 carry a string and a u32 that are read and dropped.
                if (m_version > 42)
                {
                    packet.skip_sz();
                    packet.r_u32();
                }

                if (m_version > 43)
                    m_fixed_bones = packet.r_sz();

                if (m_version > 44)
                    m_health = packet.r_float();
            }
            else
            {
                // From version 49 the fields come in a fixed order with brightness right after the
                // colour, unlike the old layout where it follows the range.
                m_color.color = packet.r_u32();
                m_brightness = packet.r_float();
                m_color_animator = packet.r_sz();
                m_range = packet.r_float();
                m_flags = packet.r_u16();
                _visual.m_startup_animation = packet.r_sz();
                m_fixed_bones = packet.r_sz();
                m_health = packet.r_float();
            }

            // Above 55 nine more fields follow; m_light_ambient_bone needs a version above 96 and
            // the three trailing floats a version above 118.
            if (m_version > 55)
            {
                this.m_virtual_size = packet.r_float();
                m_ambient_radius = packet.r_float();
                m_ambient_power = packet.r_float();
                m_ambient_texture = packet.r_sz();
                m_light_texture = packet.r_sz();
                m_light_main_bone = packet.r_sz();
                m_spot_cone_angle = packet.r_float();
                m_glow_texture = packet.r_sz();
                m_glow_radius = packet.r_float();
            }

            if (m_version > 96)
                m_light_ambient_bone = packet.r_sz();

            if (m_version > 118)
            {
                m_cs_unk1_float = packet.r_float();
                m_cs_unk2_float = packet.r_float();
                m_cs_unk3_float = packet.r_float();
            }
        }
    }
}
