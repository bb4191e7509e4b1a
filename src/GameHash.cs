/// <summary>
/// Gives each level section its own repeatable randomness: SetSeed picks the XXHash seed, and
/// SetSection reseeds the one shared GameRandom from the hash of the section index, so the same
/// seed and section produce the same sequence. Value hashes any integer under the same seed.
/// </summary>
public class GameHash
{
    private XXHash m_hash;

    private GameRandom m_gameRandom;
    private int m_sectionIndex;

    public GameHash()
    {
        m_hash = new XXHash(0);
        m_gameRandom = new GameRandom();
    }

    public void SetSeed(int seed)
    {
        m_hash = new XXHash(seed);
    }

    public void SetSection(int sectionIndex)
    {
        m_sectionIndex = sectionIndex;
        uint hash = m_hash.GetHash(m_sectionIndex);
        m_gameRandom.SetSeed((int)hash);
    }

    public uint Value(int data)
    {
        return m_hash.GetHash(data);
    }

    public GameRandom GetRandom()
    {
        return m_gameRandom;
    }
}
