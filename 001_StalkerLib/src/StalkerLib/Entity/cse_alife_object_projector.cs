/*
 * Declares no members and relies entirely on its visual object base.
 */
namespace StalkerLib.Entity
{
    class cse_alife_object_projector : cse_alife_dynamic_object_visual
    {
    }
}
