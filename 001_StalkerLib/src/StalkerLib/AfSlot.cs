/*
 * Reads one record: a Point, a 32-bit level vertex id, then a float distance.
 */
namespace StalkerLib {
	public class AfSlot {
		public Point Coor;
		public uint LevelVertexId;
		public float Distance;

		public AfSlot(Reader r) {
			this.Coor = new Point(r);
			this.LevelVertexId = r.r_u32();
			this.Distance = r.r_float();
		}
	}
}
