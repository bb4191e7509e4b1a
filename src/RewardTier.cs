/*
 * Describes one reward tier: a rank range clamped to valid values, its rewards, a Position that
 * callers set, and an ordering by rank range.
 */
using System.Collections.Generic;
using MelriLor.Core;

public class RewardTier : System.IComparable<RewardTier>
{
    public RewardTier(int partition, int minRank, int maxRank, IList<GameReward> rewards)
    {
        Partition = partition;
        MinRank = minRank;
        MaxRank = maxRank;
        IsLastTier = false;

        GameRewards = rewards;

        // Ranks are forced to at least 1, and MaxRank to at least MinRank; for example, (0, -3)
        // becomes 1 to 1 and (5, 2) becomes 5 to 5.
        MinRank = MinRank <= 0 ? 1 : MinRank;
        MaxRank = MaxRank <= 0 ? 1 : MaxRank;
        MaxRank = MaxRank < MinRank ? MinRank : MaxRank;
    }

    public int Partition
    {
        get;
        private set;
    }

    public int Position
    {
        get; 
        set;
    }
    
    public int MinRank
    {
        get;
        private set;
    }

    public int MaxRank
    {
        get; 
        private set;
    }

    public bool IsLastTier
    {
        get; 
        set;
    }
    
    public IList<GameReward> GameRewards
    {
        get; 
        private set;
    }

    public string GetRanksString()
    {
        if (IsLastTier)
        {
            // The last tier is open-ended, so it shows its first rank followed by a plus.
            return "#" + Utilities.FormatRank(MinRank) + "+";
        }

        if (MinRank == MaxRank)
        {
            return "#" + Utilities.FormatRank(MinRank);
        }

        return "#" + Utilities.FormatRank(MinRank) + " - #" + Utilities.FormatRank(MaxRank);
    }

    public int CompareTo(RewardTier other) {
        if( other == null ) { return 1; }
           
        // A null tier sorts first. Tiers compare equal when their MinRank matches or their ranges
        // overlap; for example, 1–3 sorts before 4–10, while 1–5 and 3–8 compare as 0.
        if( MinRank == other.MinRank )
        {
            return 0;
        }
        else if( MaxRank < other.MinRank ) // No overlapping ranges
        {
            return -1;
        }
        else if( MinRank > other.MaxRank ) // No overlapping ranges
        {
            return 1;
        }

        return 0;
    }

    public override string ToString()
    {
        return string.Format( "RewardTier - Partition:{0}, Position:{1}, MinRank:{2}, MaxRank:{3}, IsLastTier:{4} \n", Partition, Position, MinRank, MaxRank, IsLastTier );
    }
}
