/// <summary>
/// The power-ups the player owns (Player.PU_*), handed to the tanks and sent over the network.
/// </summary>
public class PUController
{
	/// <summary>
	/// A snapshot of the eight power-up flags, turned into bytes so it can be sent over the
	/// network.
	/// </summary>
	public class PowerUps
	{
		public bool PU_BouncyBullets;
		public bool PU_SniperBullets;
		public bool PU_HeavyBullets;
		public bool PU_ClusterBullets;
		public bool PU_Health;
		public bool PU_Speed;
		public bool PU_Fire;
		public bool PU_Reflection;

		/// <summary>
		/// Writes one byte per flag, 1 for set and 0 for clear, in field order; deserialize reads
		/// the same order, so the two must change together. For example, with only PU_Health and
		/// PU_Fire set the result is {0,0,0,0,1,0,1,0}.
		/// </summary>
		public byte[] serialize()
		{
			return new byte[] {
				(byte)(PU_BouncyBullets ? 1 : 0), (byte)(PU_SniperBullets ? 1 : 0),
				(byte)(PU_HeavyBullets ? 1 : 0), (byte)(PU_ClusterBullets ? 1 : 0),
				(byte)(PU_Health ? 1 : 0), (byte)(PU_Speed ? 1 : 0),
				(byte)(PU_Fire ? 1 : 0), (byte)(PU_Reflection ? 1 : 0) };
		}

		/// <summary>
		/// Any nonzero byte counts as set; the array needs at least eight entries or indexing
		/// throws.
		/// </summary>
		public void deserialize(byte[] data)
		{
			PU_BouncyBullets = data[0] != 0;
			PU_SniperBullets = data[1] != 0;
			PU_HeavyBullets = data[2] != 0;
			PU_ClusterBullets = data[3] != 0;
			PU_Health = data[4] != 0;
			PU_Speed = data[5] != 0;
			PU_Fire = data[6] != 0;
			PU_Reflection = data[7] != 0;
		}
	}

	static PUController _instance;
	public static PUController Instance
	{
		get
		{
			if (_instance == null)
				_instance = new PUController();
			return _instance;
		}
	}

	/// <summary>
	/// Each property reads the matching static Player flag at call time, so the flags themselves
	/// live in Player.
	/// </summary>
	public bool PU_BouncyBullets { get { return Player.PU_BouncyBullets; } }
	public bool PU_SniperBullets { get { return Player.PU_SniperBullets; } }
	public bool PU_HeavyBullets { get { return Player.PU_HeavyBullets; } }
	public bool PU_ClusterBullets { get { return Player.PU_ClusterBullets; } }
	public bool PU_Health { get { return Player.PU_Health; } }
	public bool PU_Speed { get { return Player.PU_Speed; } }
	public bool PU_Fire { get { return Player.PU_Fire; } }
	public bool PU_Reflection { get { return Player.PU_Reflection; } }

	/// <summary>
	/// Builds a new PowerUps on every read, so changing the returned object never alters Player.
	/// </summary>
	public PowerUps powerUps
	{
		get
		{
			PowerUps pu = new PowerUps();
			pu.PU_BouncyBullets = PU_BouncyBullets;
			pu.PU_SniperBullets = PU_SniperBullets;
			pu.PU_HeavyBullets = PU_HeavyBullets;
			pu.PU_ClusterBullets = PU_ClusterBullets;
			pu.PU_Health = PU_Health;
			pu.PU_Speed = PU_Speed;
			pu.PU_Fire = PU_Fire;
			pu.PU_Reflection = PU_Reflection;
			return pu;
		}
	}
}
