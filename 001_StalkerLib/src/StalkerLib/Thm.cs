/*
 * Parses a chunked thumbnail file into a dictionary of named string values. The constructor walks
 * each top-level chunk, reads the fields of each recognised id, turns enum-coded numbers into
 * their enum names, and closes the chunk before moving on. Values then exposes the collected
 * pairs; keys appear only for chunk ids that are actually found in the file.
 */
using System;
using System.Collections.Generic;

namespace StalkerLib
{
    public class Thm
    {
        const int THM_CHUNK_VERSION = 0x0810;            
        /// <summary>
        /// Values of the 16-bit type chunk are cast to this enum; a number without a member prints
        /// as its digits, so 5 is stored as "5".
        /// </summary>
        enum TumbnailType
        {
            Object = 0,
            Texture = 1,            
            Sound = 2,                        
        };
        const int THM_CHUNK_DATA = 0x0811;
        enum et_flag
        {
            fl_generate_mip_maps = (0x00000001),
            fl_binary_alpha = (0x00000002),
            fl_implicitly_lighted = (0x01000000),
            fl_force_u32 = -1
        };
        /// <summary>
        /// The -1 member forces a signed 32-bit underlying type; a u32 read of 0xFFFFFFFF, cast
        /// unchecked to this enum, prints that member's name.
        /// </summary>
        enum et_format
        {
            tf_dxt1 = 0,
            tf_adxt1 = 1,
            tf_dxt3 = 2,
            tf_dxt5 = 3,
            tf_4444 = 4,
            tf_1555 = 5,
            tf_565 = 6,
            tf_rgb = 7,
            tf_rgba = 8,
            tf_nvhs = 9,
            tf_nvhu = 10,
            tf_a8 = 11,
            tf_l8 = 12,
            tf_a8l8 = 13,
            tf_force_u32 = -1
        };
        enum et_mip_filter
        {
            tmf_box = 0,
            tmf_cubic = 1,
            tmf_point = 2,
            tmf_quadratic = 3,
            tmf_advanced = 4,
            tmf_catrom = 5,
            tmf_mitchell = 6,
            tmf_gaussian = 7,
            tmf_sinc = 8,
            tmf_bessel = 9,
            tmf_hanning = 10,
            tmf_hamming = 11,
            tmf_blackman = 12,
            tmf_kaiser = 13
        };
        const int THM_CHUNK_TYPE = 0x0813;
        enum et_type
        {
            tt_image = 0,
            tt_cube_map = 1,
            tt_bump_map = 2,
            tt_force_u32 = -1,
        };
        const int THM_CHUNK_OBJECTPARAM = 0x0816;
        const int THM_CHUNK_TEXTUREPARAM = 0x0812;
        const int THM_CHUNK_TEXTUREPARAM_TYPE = 0x0814;
        const int THM_CHUNK_TEXTUREPARAM_DETAIL = 0x0815;
        /// <summary>
        /// This id equals THM_CHUNK_OBJECTPARAM, and only this name appears in the switch, so a
        /// 0x0816 chunk is always read as material data.
        /// </summary>
        const int THM_CHUNK_TEXTUREPARAM_MATERIAL = 0x0816;
        enum et_material
        {
            tm_orennayar_blin = (0x00000000),
            tm_blin_phong = (0x00000001),
            tm_phong_metal = (0x00000002),
            tm_metal_orennayar = (0x00000003),
            tm_force_u32 = -1
        };
        const int THM_CHUNK_TEXTUREPARAM_BUMP = 0x0817;
        enum et_bump_mode
        {
            tbm_reserved = 0x00000000,
            tbm_none = 0x00000001,
            tbm_use = 0x00000002,
            tbm_force_u32 = -1
        };        
        const int THM_CHUNK_TEXTUREPARAM_NMAP = 0x0818;        
        const int THM_CHUNK_TEXTUREPARAM_FADE = 0x0819;        
        /// <summary>
        /// Maps fixed field names to text; a repeated chunk id overwrites the earlier entries.
        /// </summary>
        private Dictionary<string, string> _values;

        public Thm(string filename)
        {
            _values = new Dictionary<string, string>();

            using (ChunkedFile f = new ChunkedFile(filename))
            {
                // OpenChunk returning null ends the walk; every chunk, recognised or not, is
                // closed with CloseChunk before the next one is opened.
                while (true)
                {
                    Chunk c = f.OpenChunk();
                    if (c == null)
                        break;

                    switch (c.Index)
                    {
                        case THM_CHUNK_VERSION:
                            _values["version"] = c.Reader.r_u16().ToString();
                            break;
                        case THM_CHUNK_TYPE:
                            // Only this chunk reads 16 bits and maps to TumbnailType rather than
                            // to et_type.
                            _values["tumbnail_type"] = ((TumbnailType)c.Reader.r_u16()).ToString();
                            break;
                        case THM_CHUNK_TEXTUREPARAM:
                            // The texture parameter chunk holds eight 32-bit fields, 32 bytes, in
                            // this order; format and mip_filter become enum names and the rest
                            // become decimal numbers.
                            _values["format"] = ((et_format)c.Reader.r_u32()).ToString();
                            // Flags are kept as a plain number and are not split into et_flag
                            // names.
                            _values["flags"] = c.Reader.r_u32().ToString();
                            _values["border_color"] = c.Reader.r_u32().ToString();
                            _values["fade_color"] = c.Reader.r_u32().ToString();
                            _values["fade_amount"] = c.Reader.r_u32().ToString();
                            _values["mip_filter"] = ((et_mip_filter)c.Reader.r_u32()).ToString();
                            _values["width"] = c.Reader.r_u32().ToString();
                            _values["height"] = c.Reader.r_u32().ToString();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_TYPE:
                            _values["type"] = ((et_type)c.Reader.r_u32()).ToString();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_DETAIL:
                            _values["detail_name"] = c.Reader.r_sz();
                            // Float fields are formatted with float.ToString, so the decimal
                            // separator follows the current culture.
                            _values["detail_scale"] = c.Reader.r_float().ToString();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_MATERIAL:
                            _values["material"] = ((et_material)c.Reader.r_u32()).ToString();
                            _values["material_weight"] = c.Reader.r_float().ToString();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_BUMP:
                            _values["bump_virtual_height"] = c.Reader.r_float().ToString();
                            _values["bump_mode"] = ((et_bump_mode)c.Reader.r_u32()).ToString();
                            _values["bump_name"] = c.Reader.r_sz();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_NMAP:
                            _values["ext_normal_map_name"] = c.Reader.r_sz();
                            break;
                        case THM_CHUNK_TEXTUREPARAM_FADE:
                            _values["fade_delay"] = c.Reader.r_u8().ToString();
                            break;
                    }
                    f.CloseChunk();                
                }
            }
        }

        /// <summary>
        /// Each get returns a fresh struct enumerator positioned before the first pair, so callers
        /// must call MoveNext before reading Current.
        /// </summary>
        public Dictionary<String, String>.Enumerator Values
        {
            get
            {
                return _values.GetEnumerator();
            }
        }
    }
}
