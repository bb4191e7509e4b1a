/*
 * Wraps System.Random for seeded ranges: the float overload scales NextDouble into [min, max), so
 * 0.25 with 2..6 gives 3, and the int overload excludes max.
 */
using System;

public class GameRandom
{
    private Random m_random;

    public GameRandom()
    {
        m_random = new Random();
    }

    public void SetSeed( int seed )
    {
        m_random = new Random( seed );
    }

    public float Range( float min, float max )
    {
        return (float)m_random.NextDouble() * (max - min) + min;
    }

    public int Range( int min, int max )
    {
        return m_random.Next( min, max );
    }
}
