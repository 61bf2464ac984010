/*
 * Four FVector fields plus four floats: sixteen floats in all.
 */
namespace StalkerLib
{
    public struct FMatrix
    {
        public FVector i, j, k, c;
        public float _14, _24, _34, _44;
    }
}
