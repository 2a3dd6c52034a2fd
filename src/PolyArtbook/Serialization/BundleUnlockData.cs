namespace PolyArtbook.Serialization
{
	public struct BundleUnlockData
	{
		public int Index;													// Index of the last daily bundle unlocked
		public long Date;													// Local ticks of that unlock; 0 when nothing is recorded
	}
}
