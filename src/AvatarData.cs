/*
 * Holds one avatar's look as a name, a gender flag and indices into part sprites and the four
 * static colour tables. It also converts that look to and from a compact JSON object. The JSON
 * constructor either copies saved values or, when given null, picks a random gender and fills
 * every index through GenerateAvatar. Save writes the same short keys that constructor reads, so
 * the two key lists must stay in step.
 */
using UnityEngine;
using SimpleJSON;

public class AvatarData
{
    public string playerName = Util.DEFAULT_PLAYER_NAME;
    public bool isFemale;
    
    public int idxHair;
    public int idxGlasses;
    public int idxTorso;
    public int idxLips;

    public int idxColorHair;
    public int idxColorLips;
    public int idxColorSkin;
    public int idxColorTorso;

    //special for player
    public bool hasPlayerCreatedAvatar;

    /// <summary>
    /// Random.Range with int arguments excludes the max, so (0,2) gives 0 or 1 with even odds.
    /// </summary>
    public AvatarData()
    {
        isFemale = Random.Range(0,2) == 1;
        GenerateAvatar(isFemale);
    }

    public AvatarData(JSONNode data)
    {
        // A null node means nothing was saved; the flag stays false and a random avatar is built
        // instead.
        hasPlayerCreatedAvatar = data != null;      
        if (!hasPlayerCreatedAvatar)
        {
            isFemale = Random.Range(0, 2) == 1;
            GenerateAvatar(isFemale);
        }
        else
        {
            // Gender is stored as 1 for female and 0 for male, matching Save.
            isFemale = data["g"].AsInt == 1;
            idxTorso = data["t"].AsInt;
            idxHair = data["h"].AsInt;
            idxLips = data["l"].AsInt;
            idxGlasses = data["gl"].AsInt;
            playerName = data["nme"];

            idxColorHair = data["ch"].AsInt;
            idxColorTorso = data["ct"].AsInt;
            idxColorSkin = data["cs"].AsInt;
            idxColorLips = data["cl"].AsInt;
        }
    }

    /// <summary>
    /// Each table has eight entries, indexed by the matching idxColor field; GenerateAvatar always
    /// picks within Length, but loaded indices are used as saved.
    /// </summary>
    public static Color32[] COLOR_SKINS = new Color32[]
    {
        new Color32(241,219,193,255),
        new Color32(227,199,166,255),
        new Color32(229,181,104,255),
        new Color32(222,169,108,255),
        new Color32(222,150,108,255),
        new Color32(183,125,57,255),
        new Color32(130,95,54,255),
        new Color32(89,68,43,255)
    };

    public static Color32[] COLOR_TORSO = new Color32[]
    {
        new Color32(255, 245, 104,255),
        new Color32(242, 108, 79,255),
        new Color32(165, 214, 193,255),
        new Color32(60, 184, 120,255),
        new Color32(0, 191, 243,255),
        new Color32(86, 116, 185,255),
        new Color32(133, 73, 189,255),
        new Color32(240, 110, 170,255)
    };

    public static Color32[] COLOR_HAIR = new Color32[]
    {
        new Color32(255, 253, 100,255), 
        new Color32(255, 213, 100,255), 
        new Color32(255, 158, 79,255), 
        new Color32(189, 111, 47,255), 
        new Color32(113,43,0,255), 
        new Color32(106,69,38,255),
        new Color32(225, 224, 214,255),
        new Color32(46,48,54,255)
    };

    public static Color32[] COLOR_LIPS = new Color32[]
    {
        new Color32(255, 217, 172,255),
        new Color32(232,173,120,255),
        new Color32(255, 122, 63,255),
        new Color32(255, 59, 33,255),
        new Color32(200, 42, 42,255),
        new Color32(214, 49, 161,255),
        new Color32(100, 0, 40,255),
        new Color32(50, 0, 55,255)
    };

    public JSONNode Save()
    {
        JSONObject data = new JSONObject();

        data.Add("g", isFemale ? 1 : 0);
        data.Add("t", idxTorso);
        data.Add("h", idxHair);
        data.Add("l", idxLips);
        data.Add("gl", idxGlasses);
        data.Add("nme", playerName);

        data.Add("ch", idxColorHair);
        data.Add("ct", idxColorTorso);
        data.Add("cs", idxColorSkin);
        data.Add("cl", idxColorLips);
        
        return data;
    }

    /// <summary>
    /// int Random.Range excludes the max, so female picks torso 2–3, hair 3–5, lips 3–5, and male
    /// picks torso 0–1, hair 0–2, lips 0–2.
    /// </summary>
    private void GenerateAvatar(bool female)
    {
        if (female)
        {
            idxTorso = Random.Range(2, 4);
            idxHair = Random.Range(3,6);
            idxLips = Random.Range(3, 6);
        }
        else
        {
            idxTorso = Random.Range(0, 2);
            idxHair = Random.Range(0, 3);
            idxLips = Random.Range(0, 3);
        }

        if (Random.Range(0, 2) == 1)
        {
            idxGlasses = Random.Range(0, 3);
        }
        else
        {
            // -1 means no glasses; AvatarSetter hides the glasses image for any negative index.
            idxGlasses = -1;
        }

        idxColorHair = Random.Range(0, COLOR_HAIR.Length);
        idxColorSkin = Random.Range(0, COLOR_SKINS.Length);
        idxColorTorso = Random.Range(0, COLOR_TORSO.Length);

        if (female)
        {
            idxColorLips = Random.Range(0, COLOR_LIPS.Length);
        }
        else
        {
            // Male lips reuse the hair colour index, and AvatarSetter tints male lips from
            // COLOR_HAIR, so they come out the same colour as the hair.
            idxColorLips = idxColorHair;
        }
    }
}
