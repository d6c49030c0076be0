// Stand-in for the client's TimeScaleManager: keeps the game's time scale, the fight speed and pausing.
public static class TimeScaleManager
{
    private static float _fightTimeScale = 1f;
    private static float _timeScale = 1f;
    private static float _beforePause = 1f;
    private static bool _paused;

    public static bool isFightSpeed2
    {
        get { return _fightTimeScale >= 2f; }
    }

    public static void LoadFightSceneTimeScale()
    {
        _timeScale = _fightTimeScale;
    }

    public static void ClearTimeScale()
    {
        _paused = false;
        _timeScale = 1f;
    }

    public static void Pause()
    {
        if (!_paused)
        {
            _paused = true;
            _beforePause = _timeScale;
            _timeScale = 0f;
        }
    }

    public static void Resume()
    {
        if (_paused)
        {
            _paused = false;
            _timeScale = _beforePause;
        }
    }
}
