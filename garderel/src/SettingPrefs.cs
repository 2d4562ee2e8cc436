/// <summary>
/// Player settings with defaults: frame rate 60, music 10, sound 100.
/// </summary>
public class SettingPrefs : IPrefs<SettingPrefs>
{
    public int frameRate =60;
    public int musicVolumn=10;
    public int soundVolumn = 100;

    public override void Save()
    {
        base.Save();
    }
}
