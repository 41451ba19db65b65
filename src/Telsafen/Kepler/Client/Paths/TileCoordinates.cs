/*
 * A value type for one map tile, with component-wise addition, equality of both coordinates and a
 * Manhattan step count. Equals and GetHashCode follow the == operator, so equal tiles act as the
 * same dictionary or set key.
 */
using System;

namespace Telsafen.Kepler.Client.Paths
{
	/// <summary>
	/// A tile of the map grid.
	/// </summary>
	public struct TileCoordinates
	{
		public int x;
		public int z;

		public TileCoordinates(int x, int z)
		{
			this.x = x;
			this.z = z;
		}

		public static TileCoordinates operator +(TileCoordinates a, TileCoordinates b)
		{
			return new TileCoordinates(a.x + b.x, a.z + b.z);
		}

		public static bool operator ==(TileCoordinates a, TileCoordinates b)
		{
			return a.x == b.x && a.z == b.z;
		}

		public static bool operator !=(TileCoordinates a, TileCoordinates b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Steps along roads: the Manhattan distance.
		/// </summary>
		public static int Distance(TileCoordinates a, TileCoordinates b)
		{
			// From (1, 2) to (4, 0) this gives 3 + 2 = 5.
			return Math.Abs(a.x - b.x) + Math.Abs(a.z - b.z);
		}

		public override bool Equals(object obj)
		{
			return obj is TileCoordinates && this == (TileCoordinates)obj;
		}

		public override int GetHashCode()
		{
			return x * 397 ^ z;
		}
	}
}
