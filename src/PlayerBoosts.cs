/*
 * Holds four boost counters, for XP, clicker, flappy and defuse, and reads them from and writes
 * them to a SimpleJSON object under short keys. The Change methods never let a counter drop below
 * zero, and a boost counts as available while its counter is positive. The description methods
 * return localized text: a template with the count, or an inactive message.
 */
using SimpleJSON;

public class PlayerBoosts
{
    private int xpCount;
    private int clickerCount;
    private int flappyCount;
    private int defuseCount;

    public PlayerBoosts(JSONNode data)
    {
        // A null node leaves every counter at zero.
        if (data != null)
            Load(data);
    }

    public void Load(JSONNode data)
    {
        // A key that is absent leaves its counter unchanged, so calling Load on an existing object
        // keeps values that the data does not mention.
        if (data["xp"] != null)
            xpCount = data["xp"].AsInt;
        if (data["click"] != null)
            clickerCount = data["click"].AsInt;
        if (data["flap"] != null)
            flappyCount = data["flap"].AsInt;
        if (data["defus"] != null)
            defuseCount = data["defus"].AsInt;
    }

    public JSONNode Save()
    {
        JSONObject jobj = new JSONObject();
        // Only positive counters are written. A zero counter is left out and reads back as zero,
        // because Load does not touch it on a fresh object.
        if (xpCount > 0)
            jobj.Add("xp", xpCount);
        if (clickerCount > 0)
            jobj.Add("click", clickerCount);
        if (flappyCount > 0)
            jobj.Add("flap", flappyCount);
        if (defuseCount > 0)
            jobj.Add("defus", defuseCount);

        return jobj;
    }

    public bool IsAvailableXP()
    {
        return xpCount > 0;
    }

    public bool IsAvailableClicker()
    {
        return clickerCount > 0;
    }

    public bool IsAvailableFlappy()
    {
        return flappyCount > 0;
    }

    public bool IsAvailableDefuse()
    {
        return defuseCount > 0;
    }

    public void ChangeXP(int val)
    {
        // A negative value consumes boosts, and the result is clamped at zero: with 3 left,
        // ChangeXP(-5) gives 0, not -2.
        xpCount += val;
        if (xpCount < 0)
            xpCount = 0;
    }

    public int GetXPCount()
    {
        return xpCount;
    }

    public void ChangeClicker(int val)
    {
        clickerCount += val;
        if (clickerCount < 0)
            clickerCount = 0;
    }

    public void ChangeFlappy(int val)
    {
        flappyCount += val;
        if (flappyCount < 0)
            flappyCount = 0;
    }

    public void ChangeDefuse(int val)
    {
        defuseCount += val;
        if (defuseCount < 0)
            defuseCount = 0;
    }

    public string GetDescriptionTextXP()
    {
        // The active text is the localized template with the count inserted, followed by a
        // newline. The inactive text has no trailing newline.
        if (xpCount > 0)
            return string.Format(I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.XP"), xpCount) + "\n";
        else
            return I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Inactive");
    }

    public string GetDescriptionTextClicker()
    {
        if (clickerCount > 0)
            return string.Format(I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Clicker"), clickerCount) + "\n";
        else
            return I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Inactive");
    }
    public string GetDescriptionTextFlappy()
    {
        if (flappyCount > 0)
            return string.Format(I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Flappy"), flappyCount) + "\n";
        else
            return I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Inactive");
    }
    public string GetDescriptionTextDefuse()
    {
        if (defuseCount > 0)
            return string.Format(I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Defuse"), defuseCount) + "\n";
        else
            return I2.Loc.LocalizationManager.GetTranslation("LuckyWheel.Boost.Inactive");
    }
}
