using System.Collections.Generic;

public class LevelUpLevel
{
    public LevelUpLevel(int number, int experienceRequired, List<GameReward> rewards)
    {
        Number = number;
        ExperienceRequired = experienceRequired;
        Rewards = rewards ?? new List<GameReward>();
    }

    public int Number { get; private set; }
    public int ExperienceRequired { get; private set; }
    public IList<GameReward> Rewards { get; private set; }
}
