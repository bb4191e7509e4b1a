public class GameReward
{
    public GameReward(RewardType type) : this(type, string.Empty, 0)
    {
    }

    public GameReward(RewardType type, int dataInt) : this(type, string.Empty, dataInt)
    {
    }

    public GameReward(RewardType type, string dataString) : this(type, dataString, 0)
    {
    }

    public GameReward(RewardType type, string dataString, int dataInt)
    {
        Type = type;
        DataString = dataString;
        DataInt = dataInt;
    }

    public RewardType Type { get; private set; }
    public int DataInt { get; private set; }
    public string DataString { get; private set; }

    public override string ToString()
    {
        return string.Format("GameReward: {0} {1} {2}", Type, DataString, DataInt);
    }
}
