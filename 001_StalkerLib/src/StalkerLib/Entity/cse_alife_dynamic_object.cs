/*
 * Adds no state or behavior; reading and export come from cse_alife_object.
 */
namespace StalkerLib.Entity
{
    class cse_alife_dynamic_object : cse_alife_object
    {
        public cse_alife_dynamic_object()
        {

        }
    }
}
