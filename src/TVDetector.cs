using MelriLor.Core;

public class TVDetector : Singleton<TVDetector>
{
    /// <summary>
    /// Are we running on TV?
    /// </summary>
    public static bool IsTV { get; private set; }

    /// <summary>
    /// Called on the first frame of the first scene
    /// </summary>
    private void Awake()
    {
        // IsTV reads false until this Awake runs, then stays true.
        IsTV = true;
    }
}
