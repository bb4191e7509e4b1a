// Stands in for the XXHash plug-in: the 32-bit xxHash (XXH32) of an int's four little-endian bytes,
// with the seed it was made with.
public class XXHash
{
	private const uint Prime2 = 2246822519U;
	private const uint Prime3 = 3266489917U;
	private const uint Prime4 = 668265263U;
	private const uint Prime5 = 374761393U;

	private readonly uint m_seed;

	public XXHash(int seed)
	{
		m_seed = (uint)seed;
	}

	public uint GetHash(int data)
	{
		uint hash = m_seed + Prime5 + 4U;
		hash += unchecked((uint)data * Prime3);
		hash = RotateLeft(hash, 17) * Prime4;
		hash ^= hash >> 15;
		hash *= Prime2;
		hash ^= hash >> 13;
		hash *= Prime3;
		hash ^= hash >> 16;
		return hash;
	}

	private static uint RotateLeft(uint value, int count)
	{
		return (value << count) | (value >> (32 - count));
	}
}
