/*
 * Groups an entity's physics values as vector, quaternion, float and bool fields; only position
 * can be reached outside the struct.
 */
namespace StalkerLib.Entity
{
    // ReSharper disable once InconsistentNaming
    struct ph_net_state
    {
        FVector linear_vel;
        FVector angular_vel;
        FVector force;
        FVector torque;
        public FVector position;
        FVector prev_position;
        FQuaternion quaternion;
        FVector accel;
        float max_velocity;
        FQuaternion prev_quaternion;
        bool enabled;
    }
}
